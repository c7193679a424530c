#!/usr/bin/env bash
# 停止 start.sh 启动的网站、ZENVIVO 主机和数据库：bash stop.sh [运行目录，默认 run]
cd "$(dirname "$0")"
RUN=$(cd "${1:-run}" && pwd)
[ -f "$RUN/nginx/nginx.pid" ] && kill "$(cat "$RUN/nginx/nginx.pid")" 2>/dev/null
for name in fastcgi host; do
    [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null && rm -f "$RUN/$name.pid"
done
pkill -f "fastcgi-mono-server4.exe /applications=/:$(pwd)/web/" 2>/dev/null
[ -f "$RUN/db/mariadbd.pid" ] && bash db/stop.sh "$RUN/db" > /dev/null
echo "Dalnetec stopped"
