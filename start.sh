#!/usr/bin/env bash
# 启动 Dalnetec：数据库（MariaDB）、ZENVIVO 主机、网站（nginx + fastcgi-mono-server4），均在本机回环地址
# 用法：bash start.sh [运行目录，默认 run]；停止：bash stop.sh [运行目录]
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
mkdir -p "${1:-run}"
RUN=$(cd "${1:-run}" && pwd)
DB_PORT=13306; HOST_ADDRESS=127.0.0.1:12321; FASTCGI_PORT=19000; WEB_PORT=18080
export MONO_IOMAP=all PATH="$PATH:/usr/sbin:/sbin"

dotnet build build/Dalnetec.Host/Dalnetec.Host.csproj -c Release -nologo -v q
dotnet build build/Dalnetec.Web/Dalnetec.Web.csproj -c Release -nologo -v q

bash db/start.sh "$RUN/db" $DB_PORT > /dev/null

(cd build/Dalnetec.Host/bin/Release && exec mono Dalnetec.Host.exe > "$RUN/host.log" 2>&1) &
echo $! > "$RUN/host.pid"
for i in $(seq 1 120); do
    grep -q "ZENVIVO host started" "$RUN/host.log" 2>/dev/null && break
    [ $i -eq 120 ] && { echo "ZENVIVO host did not start, see $RUN/host.log" >&2; exit 1; }
    sleep 0.5
done

fastcgi-mono-server4 /applications=/:"$ROOT/web/" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"

mkdir -p "$RUN/nginx/logs" "$RUN/nginx/tmp"
cat > "$RUN/nginx/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/logs/error.log;
events { worker_connections 64; }
http {
    access_log $RUN/nginx/logs/access.log;
    client_body_temp_path $RUN/nginx/tmp/body;
    proxy_temp_path $RUN/nginx/tmp/proxy;
    fastcgi_temp_path $RUN/nginx/tmp/fastcgi;
    uwsgi_temp_path $RUN/nginx/tmp/uwsgi;
    scgi_temp_path $RUN/nginx/tmp/scgi;
    server {
        listen 127.0.0.1:$WEB_PORT;
        server_name localhost;
        root $ROOT/web;
        location ~* ^/(bin|app_data|app_code)(/|\$) { return 404; }
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx/"

for i in $(seq 1 120); do
    [ "$(curl -s -o /dev/null -w '%{http_code}' http://localhost:$WEB_PORT/Account/Login)" = "200" ] && break
    [ $i -eq 120 ] && { echo "the site did not start, see $RUN/fastcgi.log" >&2; exit 1; }
    sleep 1
done
echo "Dalnetec is running at http://localhost:$WEB_PORT/ (stop: bash stop.sh${1:+ $1})"
