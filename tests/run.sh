#!/bin/bash
# The README's test command: starts the site from scratch (start.sh: the build, a fresh MariaDB
# with the schema, the web host on 127.0.0.1:18090), runs the tests under Mono and stops the site.
# The members the tests register stay in .data/ for the next `bash start.sh`.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash start.sh stop
rm -rf .data site/App_Data site/upload tests/Spaces.Tests/bin/Debug/net48/spaces_test.mdb
trap 'bash start.sh stop' EXIT
bash start.sh
dotnet test tests/Spaces.Tests --no-build -nologo
