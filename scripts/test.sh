#!/usr/bin/env bash
# Builds and starts the site (scripts/start.sh), then runs the tests against it.
# The tests load their own data (tests/data.sql) in place of what the database held.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/scripts/start.sh"
dotnet test "$root/tests/Posweb.Tests" --nologo
