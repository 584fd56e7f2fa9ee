#!/bin/sh
# Stand-in for cmd.exe, the Windows command interpreter: runs each line read from standard
# input as a shell command, until a line says exit. Other.DosCommand finds it under the name
# C:\Windows\System32\cmd.exe, as a link in a folder that goes first on PATH.
while IFS= read -r line; do
    line=$(printf '%s' "$line" | tr -d '\r')
    [ "$line" = "exit" ] && exit 0
    sh -c "$line"
done
