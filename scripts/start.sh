#!/usr/bin/env bash
# Starts the Posweb Document Report site on this machine:
# installs the Debian packages it needs, starts MariaDB, creates the database and its user, loads the schema
# (and the example data into a new database), builds the libraries into the site's Bin/ folder and serves the
# site through fastcgi-mono-server4 behind nginx on 127.0.0.1:8080. Run it as root; running it again is safe.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
site="$root/src/Posweb"
run="$root/.run"
page="http://127.0.0.1:8080/mpos/Reports/newProductTransferReceiveReport.aspx"
mkdir -p "$run"

missing=""
for package in mono-devel mono-fastcgi-server4 nginx-light mariadb-server mariadb-client curl; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi

# MariaDB; MySql.Data needs NO_NULL_COLLATION_IDS to open a connection to MariaDB 10.10 and later.
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start </dev/null >"$run/mariadb-start.log" 2>&1
fi
mariadb -e "SET GLOBAL old_mode = 'UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS'"
new=$(mariadb -N -e "SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name = 'posweb'")
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS posweb CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS 'posweb'@'127.0.0.1' IDENTIFIED BY 'posweb';
CREATE USER IF NOT EXISTS 'posweb'@'localhost' IDENTIFIED BY 'posweb';
GRANT ALL PRIVILEGES ON posweb.* TO 'posweb'@'127.0.0.1', 'posweb'@'localhost';
SQL
mariadb --default-character-set=utf8mb4 posweb < "$root/db/schema.sql"
if [ "$new" = "0" ]; then
    mariadb --default-character-set=utf8mb4 posweb < "$root/db/example.sql"
fi

dotnet build "$root/src/Libraries/Posweb.Libraries.csproj" -c Release --nologo -v quiet

# The host: stop what an earlier start left running, then fastcgi-mono-server4 behind nginx.
for name in nginx fastcgi; do
    if [ -f "$run/$name.pid" ]; then
        kill "$(cat "$run/$name.pid")" 2>/dev/null || true
        rm -f "$run/$name.pid"
    fi
done
sleep 1
mkdir -p "$run/temp"
chmod 1777 "$run/temp"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/temp/body;
    fastcgi_temp_path $run/temp/fastcgi;
    proxy_temp_path $run/temp/proxy;
    uwsgi_temp_path $run/temp/uwsgi;
    scgi_temp_path $run/temp/scgi;
    server {
        listen 127.0.0.1:8080;
        root $site;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
setsid fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 /applications=/:"$site" \
    </dev/null >"$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -c "$run/nginx.conf" </dev/null >"$run/nginx-start.log" 2>&1

# The first request compiles the page.
for try in $(seq 1 120); do
    if curl -sf -o /dev/null "$page"; then
        echo "Document Report: $page"
        exit 0
    fi
    sleep 1
done
echo "the page did not answer; see $run/fastcgi.log and $run/nginx-error.log" >&2
exit 1
