/*
 * Plain value struct that groups an int, a position, a string and a string array.
 */
using UnityEngine;

struct qpsd
{
    public int hvalue;
    public Vector3 pos;
    public string blesendvalue;
    public string[] blebackvalue;
}
