#!/bin/bash
# Start the Dalnetec database: bash db/start.sh <datadir> <port>
# A new data folder is initialised and loaded with schema.sql, procedures.sql and seed.sql,
# and gets the TCP user dalnetec/dalnetec. Stop with: bash db/stop.sh <datadir>
set -e
[ $# -eq 2 ] || { echo "usage: bash $0 <datadir> <port>" >&2; exit 1; }
HERE=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"
DATA=$(cd "$1" && pwd)
PORT=$2
NEW=0
if [ ! -d "$DATA/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$DATA" --user=root --skip-test-db > "$DATA/install.log" 2>&1
    NEW=1
fi
mariadbd --no-defaults --datadir="$DATA" --socket="$DATA/sock" --port="$PORT" --bind-address=127.0.0.1 \
    --user=root --sql-mode=MSSQL --skip-name-resolve \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    --pid-file="$DATA/mariadbd.pid" --log-error="$DATA/mariadbd.err" > /dev/null 2>&1 &
for i in $(seq 1 60); do
    mariadb --no-defaults --socket="$DATA/sock" -u root -e 'SELECT 1' > /dev/null 2>&1 && break
    [ $i -eq 60 ] && { echo "database did not start, see $DATA/mariadbd.err" >&2; exit 1; }
    sleep 0.5
done
if [ $NEW -eq 1 ]; then
    SQL="mariadb --no-defaults --socket=$DATA/sock -u root --default-character-set=utf8mb4"
    $SQL < "$HERE/schema.sql"
    $SQL dbo < "$HERE/procedures.sql"
    $SQL dbo < "$HERE/seed.sql"
    $SQL -e "CREATE USER 'dalnetec'@'127.0.0.1' IDENTIFIED BY 'dalnetec';
        CREATE USER 'dalnetec'@'%' IDENTIFIED BY 'dalnetec';
        GRANT ALL PRIVILEGES ON dbo.* TO 'dalnetec'@'127.0.0.1', 'dalnetec'@'%';
        GRANT SELECT ON mysql.proc TO 'dalnetec'@'127.0.0.1', 'dalnetec'@'%';"
fi
echo "$DATA/mariadbd.pid"
