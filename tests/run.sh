#!/bin/bash
# The README's test command: builds all five parts and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build Spaces.sln -nologo -v q
dotnet test tests/Spaces.Tests --no-build -nologo
