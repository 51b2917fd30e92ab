' Builds the application data folders that the daemon reads (StaDirectories) under the common
' application data folder: Daemon, and for the desktop variant User with its Database, and gives
' the account modify access to them. Run by StaConfig.exe:
'   cscript.exe configure_app_data.vbs /B1500A|/DESKTOP /OS:xp|vista /BasePath:"folder" /Account:name
' The build writes the two folder names of the sub-folder of StaDirectories into root below.
Option Explicit

Dim args, fso, root, command
Set args = WScript.Arguments.Named
Set fso = CreateObject("Scripting.FileSystemObject")

root = fso.BuildPath(fso.BuildPath(args("BasePath"), "@FOLDER1@"), "@FOLDER2@")
MakeFolder fso.BuildPath(root, "Daemon")
If args.Exists("DESKTOP") Then MakeFolder fso.BuildPath(fso.BuildPath(root, "User"), "Database")

If args("OS") = "xp" Then
    command = "cacls """ & root & """ /T /E /G """ & args("Account") & """:C"
Else
    command = "icacls """ & root & """ /T /grant """ & args("Account") & """:(OI)(CI)M"
End If
WScript.Quit CreateObject("WScript.Shell").Run(command, 0, True)

Sub MakeFolder(path)
    If Not fso.FolderExists(path) Then
        MakeFolder fso.GetParentFolderName(path)
        fso.CreateFolder path
    End If
End Sub
