/*
 * A loosely typed record with untyped object slots, a byte array, a number defaulting to -1 and a
 * child list; Init uses one to hold a pressed button, its remaining time and its original scale.
 */
using System.Collections.Generic;
using UnityEngine;


    public sealed class ACL
    {
        public object Tag;

        public string text { get; set; }

        public string t { get; set; }

        public object n { get; set; }

        public object k { get; set; }

        public object l { get; set; }

        public byte[] b { get; set; }

        public long p = -1;


        List<ACL> _LstC = new List<ACL>();

        /// <summary>
        /// Setting appends each non-null element to the existing children instead of replacing
        /// them; a null list adds nothing.
        /// </summary>
        public List<ACL> LstC
        {
            set
            {
                if (value != null)
                {
                    foreach (ACL C in value)
                    {
                        if (C != null)
                            _LstC.Add(C);
                    }
                }
            }
            get
            {
                return _LstC;
            }
        }

        /// <summary>
        /// Write-only: each assignment appends one non-null child.
        /// </summary>
        public ACL C
        {
            set
            {
                if (value != null)
                {
                    _LstC.Add(value);
                }
            }
        }

    }
