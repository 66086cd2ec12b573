#!/bin/bash
# Stops the nginx and fastcgi-mono-server4 that scripts/start.sh started (by their pid files).
RUN_DIR="${RUN_DIR:-/tmp/importfvu-site}"
for name in nginx fastcgi; do
    if [ -f "$RUN_DIR/$name.pid" ]; then
        pid="$(cat "$RUN_DIR/$name.pid")"
        if kill "$pid" 2>/dev/null; then
            for i in $(seq 1 20); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.5
            done
        fi
        rm -f "$RUN_DIR/$name.pid"
    fi
done
rm -f "$RUN_DIR/fastcgi.sock"
