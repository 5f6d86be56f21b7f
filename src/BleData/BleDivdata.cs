/*
 * Holds two public string lists with no logic; both start null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BleData
{
    public class BleDivdata
    {
        public List<string> Divstrmaclist;
        public List<string> Divstrnamelist;

    }
}
