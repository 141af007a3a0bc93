#!/usr/bin/env bash
# Starts the program with the stand-in server (stubs/Server): builds, writes the MachineGuid value
# the program reads (stubs/machine-guid.sh), starts the stand-in on 127.0.0.1:8733 unless it is
# running and waits until it answers, then runs galnonia.exe with this script's arguments.
set -e
cd "$(dirname "$0")"
dotnet build Galnonia.sln -v quiet -nologo
bash stubs/machine-guid.sh
export MONO_IOMAP=all

answers() { (echo > /dev/tcp/127.0.0.1/8733) 2>/dev/null; }
if ! answers; then
    nohup mono stubs/Server/bin/Debug/net48/Server.exe stubs/Server/data.xml > "${TMPDIR:-/tmp}/galnonia-stand-in.log" 2>&1 &
    for i in $(seq 1 100); do answers && break; sleep 0.2; done
fi

exec mono 002_galnonia/bin/Debug/net48/galnonia.exe "$@"
