/*
 * Serializable record of one type string with received and total counts.
 */
using UnityEngine;
using System;

namespace GA
{
    [Serializable]
    public class PresentItemTracker
    {
        public string type;
        public int totalRecieved, totalAmount;
    }
}
