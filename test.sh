#!/usr/bin/env bash
# 构建并运行全部测试（README 的测试命令）：先以 start.sh 在临时目录启动数据库、ZENVIVO 主机和网站，测试后停止
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
export MONO_IOMAP=all

RUN=$(mktemp -d)
trap 'bash "$ROOT/stop.sh" "$RUN"' EXIT
bash start.sh "$RUN"

dotnet build tests/Dalnetec.Tests/Dalnetec.Tests.csproj -c Release -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd tests/Dalnetec.Tests/bin/Release
status=0
mono "$runner" Dalnetec.Tests.dll -parallel none | tee "$ROOT/tests/Dalnetec.Tests/bin/summary.txt" || status=$?
# 按通用格式再报一次结果
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$ROOT/tests/Dalnetec.Tests/bin/summary.txt" \
    | awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
exit $status
