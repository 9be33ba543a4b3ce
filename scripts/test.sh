#!/usr/bin/env bash
# Starts the portal, builds the tests and runs them with xunit's console runner under Mono.
# Prints "N passed, N failed" and exits non-zero when a test fails.
set -e
raiz=$(cd "$(dirname "$0")/.." && pwd)
bash "$raiz/scripts/setup.sh"
mkdir -p "$raiz/.run"
# Built before the start, since the build writes the site's bin/ too, and a change there restarts the site.
(cd "$raiz/tests" && dotnet build -nologo -v q >"$raiz/.run/build-tests.log" 2>&1) || { cat "$raiz/.run/build-tests.log"; exit 1; }
BANCO_NOVO=1 bash "$raiz/scripts/start.sh"
set +e
pacotes=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$pacotes/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" "$raiz/tests/bin/PortalBelrevex.Tests.dll" -noshadow | tee "$raiz/.run/tests.log"
set -e
linha=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$raiz/.run/tests.log" | tail -1)
[ -n "$linha" ] || { echo "0 passed, 1 failed"; exit 1; }
total=$(echo "$linha" | sed -E 's/.*Total: ([0-9]+).*/\1/')
erros=$(echo "$linha" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
falhas=$(echo "$linha" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
pulados=$(echo "$linha" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - falhas - pulados)) passed, $((falhas + erros)) failed"
[ "$falhas" -eq 0 ] && [ "$erros" -eq 0 ]
