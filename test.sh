#!/usr/bin/env bash
# 构建并运行全部测试（README 的测试命令）：先以 start.sh 启动数据库、ZENVIVO 主机和网站，测试后停止
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

if ! curl -s -o /dev/null http://localhost:18080/Account/Login; then
    RUN=$(mktemp -d)
    trap 'bash stop.sh "$RUN"' EXIT
    bash start.sh "$RUN"
fi

dotnet build tests/Dalnetec.Tests/Dalnetec.Tests.csproj -c Release -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd tests/Dalnetec.Tests/bin/Release
mono "$runner" Dalnetec.Tests.dll -parallel none
