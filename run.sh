#!/usr/bin/env bash
# Builds the program and starts it under Mono, with the simulated monitors from stubs/monitors
# (or the folder named by FTD2XX_SIMULATED_DEVICES). Without a DISPLAY it runs in a virtual X
# server (Xvfb, 1280x1024).
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/GalteTia.RadonMonitor.GUI/GalteTia.RadonMonitor.GUI.csproj" -nologo -v q
export FTD2XX_SIMULATED_DEVICES="${FTD2XX_SIMULATED_DEVICES:-$root/stubs/monitors}"
export MONO_IOMAP=all
cd "$root/GalteTia.RadonMonitor.GUI/bin/Debug"
if [ -n "${DISPLAY:-}" ]; then
    exec mono GalteTia.RadonMonitor.GUI.exe
fi
exec xvfb-run -a -s "-screen 0 1280x1024x24" mono GalteTia.RadonMonitor.GUI.exe
