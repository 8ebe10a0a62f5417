/*
 * Serializable data row for a garbage can, with no container or lookup of its own.
 */
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class GarbagecanData
    {
        public int Id; // 垃圾桶ID
        public string GarbageCanName; // 垃圾桶名称
        public int GarbageCanValue; // 垃圾桶容量
    }
}
