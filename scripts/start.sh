#!/bin/bash
# Starts the site from a clean checkout: the database (scripts/db.sh), the build into site/bin,
# fastcgi-mono-server4 on a unix socket and nginx on 127.0.0.1:$PORT in front of it.
# Settings: PORT (default 8080), RUN_DIR (config, logs, pids; default /tmp/importfvu-site).
set -e
cd "$(dirname "$0")/.."
ROOT="$(pwd)"
PORT="${PORT:-8080}"
RUN_DIR="${RUN_DIR:-/tmp/importfvu-site}"
SOCKET="$RUN_DIR/fastcgi.sock"
export RUN_DIR

missing=()
command -v mono >/dev/null || missing+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
command -v nginx >/dev/null || missing+=(nginx-light)
command -v pg_ctlcluster >/dev/null || missing+=(postgresql)
command -v curl >/dev/null || missing+=(curl)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

bash scripts/stop.sh

bash scripts/db.sh

dotnet build code/Site.csproj

mkdir -p "$RUN_DIR"
cat > "$RUN_DIR/nginx.conf" <<EOF
worker_processes 1;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events {
    worker_connections 64;
}
http {
    access_log $RUN_DIR/nginx-access.log;
    client_body_temp_path $RUN_DIR/client_body;
    fastcgi_temp_path $RUN_DIR/fastcgi_temp;
    client_max_body_size 1g;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$SOCKET;
        }
    }
}
EOF

# 666@: the socket is open to nginx's workers, which run as nobody.
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$ROOT/site/" /socket="unix://666@localhost$SOCKET" \
    /logfile="$RUN_DIR/fastcgi.log" /loglevels=Standard > "$RUN_DIR/fastcgi.out" 2>&1 &
echo $! > "$RUN_DIR/fastcgi.pid"

nginx -p "$RUN_DIR" -e "$RUN_DIR/nginx-error.log" -c "$RUN_DIR/nginx.conf"

for i in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Shared/Home.aspx")" = "200" ]; then
        echo "site answers on http://127.0.0.1:$PORT/"
        exit 0
    fi
    sleep 1
done
echo "site did not answer; see $RUN_DIR/fastcgi.out, $RUN_DIR/fastcgi.log and $RUN_DIR/nginx-error.log" >&2
exit 1
