#!/bin/sh
# Stand-in for the Windows script host (cscript.exe) that StaConfig.exe runs on
# configure_app_data.vbs: there is no VBScript here, so it checks that the script exists in the
# working folder and prints what it was asked to run. Exit 0, or 1 when the script is missing.
echo "cscript.exe $*"
if [ ! -f "$1" ]; then
    echo "cscript.exe: script not found: $1" >&2
    exit 1
fi
