#!/bin/sh
# Stand-in for gmcs.bat, Mono's Windows launcher of the C# compiler, which Mono on Linux lacks:
# 018's SolGenerator runs <monoBinPath>gmcs.bat, and this hands the call on to Mono's mcs.
exec mcs "$@"
