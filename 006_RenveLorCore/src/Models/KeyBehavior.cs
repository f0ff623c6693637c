/*
 * Pairs a KeyCondition with the Action to run when a key event matches it; both are fixed at
 * construction.
 */
using ScanCanvas.Structures;
using System;

namespace RenveLor.Core.Models
{
    public class KeyBehavior
    {
        public KeyCondition KeyCondition { get; private set; }

        public Action Action { get; private set; }



        public KeyBehavior(KeyCondition keyCondition, Action action)
        {
            this.KeyCondition = keyCondition;
            this.Action = action;
        }
    }
}
