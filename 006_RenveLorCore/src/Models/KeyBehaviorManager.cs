/*
 * Keeps a registry of key-down shortcuts. AddBehavior stores a KeyCondition with its action and
 * refuses a second entry for the same key and modifier combination. GetKeyBehaivior returns the
 * entry whose condition matches a key event's key, Ctrl and Shift.
 */
using MvvmCross.Core.ViewModels;
using ScanCanvas.Structures;
using System;
using System.Linq;
using System.Collections.Generic;
using TORMENEX.Core.Command;

namespace RenveLor.Core.Models
{
    public class KeyBehaviorManager
    {
        private List<KeyBehavior> keyDownBehaviorList = null;

        public KeyBehaviorManager()
        {
            this.keyDownBehaviorList = new List<KeyBehavior>();
        }


        public void AddBehavior(SCKey key,
                                bool ctrl,
                                bool shift,
                                PropertyBindableCommand command)
        {
            // Wraps the command's Execute as the action, so the command instance is bound at
            // registration time.
            this.AddBehavior(key, ctrl, shift, command.Execute);
        }


        public void AddBehavior(SCKey key,
                                bool ctrl,
                                bool shift,
                                Action action)
        {
            // Rejecting duplicates leaves at most one entry per combination, so the FirstOrDefault
            // lookup is unambiguous.
            if (this.AlreadyExistKeyBehaivior(key, ctrl, shift))
            {
                throw new ArgumentException("Same key already exist.");
            }

            this.keyDownBehaviorList.Add(new KeyBehavior(new KeyCondition(key, ctrl, shift), action));
        }


        public KeyBehavior GetKeyBehaivior(SCKeyEventArgs e)
        {
            // Returns null when nothing matches, so the caller must check before invoking Action.
            return this.keyDownBehaviorList.FirstOrDefault(elem => elem.KeyCondition.IsMatch(e.Key, e.Ctrl, e.Shift));
        }


        private bool AlreadyExistKeyBehaivior(SCKey key,
                                              bool ctrl,
                                              bool shift)
        {
            return this.keyDownBehaviorList.Any(elem => elem.KeyCondition.IsMatch(key, ctrl, shift));
        }
    }
}
