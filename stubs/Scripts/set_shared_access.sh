#!/bin/sh
# Stand-in for set_shared_access_xp.bat and set_shared_access_vista.bat, which DirectoryCopy runs
# from the daemon's folder on each folder it creates: gives every user read and write access to
# the folder it is given.
echo "set_shared_access $*"
chmod a+rwx "$1"
