using UnityEngine;
using System;

namespace GA
{
    [Serializable]
    public class MailItem
    {
        public int id;
        /// <summary>
        /// creation date and time in milliseconds
        /// </summary>
        public long createdAt;
        /// <summary>
        /// opened mail item will shoud notification badge with yellow color otherwise red
        /// </summary>
        public bool isOpened;
    }
}
