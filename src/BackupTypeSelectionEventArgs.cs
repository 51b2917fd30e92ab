/*
 * Event data carrying a chosen BackupType in a read-only field set once at construction.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
    public class BackupTypeSelectionEventArgs : EventArgs
    {
        public readonly BackupType Type;

        public BackupTypeSelectionEventArgs(BackupType type)
        {
            Type = type;
        }
    }
}
