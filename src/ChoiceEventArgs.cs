/*
 * Event data carrying one boolean in a read-only field set once at construction.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
    public class ChoiceEventArgs : EventArgs
    {
        public readonly bool Choosen;

        public ChoiceEventArgs(bool choosen)
        {
            Choosen = choosen;
        }
    }
}
