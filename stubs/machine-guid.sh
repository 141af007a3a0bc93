#!/usr/bin/env bash
# Stand-in for the value Windows always has: HKLM\SOFTWARE\Microsoft\Cryptography MachineGuid,
# which DorreVia.Application reads. Writes it once into Mono's registry, from /etc/machine-id.
set -e
dir=/etc/mono/registry/LocalMachine/software/microsoft/cryptography
if ! grep -qs MachineGuid "$dir/values.xml"; then
    id=$(cat /etc/machine-id 2>/dev/null || cat /proc/sys/kernel/random/uuid)
    mkdir -p "$dir"
    echo "<values><value name=\"MachineGuid\" type=\"string\">${id}</value></values>" > "$dir/values.xml"
fi
