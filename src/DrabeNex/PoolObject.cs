/*
 * Tags a GameObject with a pool name and whether it is pooled.
 */
using DrabeNex;
using UnityEngine;

namespace DrabeNex
{
    public class PoolObject : MonoBehaviour
    {
       public string poolName;
       public bool isPooled;
    }
}
