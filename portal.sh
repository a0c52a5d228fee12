#!/usr/bin/env bash
# Runs the command it is given beside the portal stand-in (stubs/PortalServer): points portal.example
# at this machine, starts the stand-in, waits until it answers, makes Mono trust its certificate,
# runs the command, then stops the stand-in.
set -eu
cd "$(dirname "$0")"
grep -q '^127\.0\.0\.1 portal\.example$' /etc/hosts || echo '127.0.0.1 portal.example' >> /etc/hosts
data="${PORTAL_DATA:-$HOME/.local/share/portal-stand-in}"
dotnet build stubs/PortalServer -o stubs/PortalServer/bin/out --nologo -v q > /dev/null
dotnet stubs/PortalServer/bin/out/PortalServer.dll "$data" &
pid=$!
trap 'kill $pid 2> /dev/null; wait $pid 2> /dev/null || true' EXIT
for _ in $(seq 150); do (exec 3<> /dev/tcp/127.0.0.1/443) 2> /dev/null && break; sleep 0.2; done
# cert-sync --user makes Mono's user trust store hold just this certificate, but where it held another
# for the same name it may drop both, so the store is emptied first and a new certificate is trusted.
rm -rf "$HOME/.config/.mono/certs/Trust" "$HOME/.config/.mono/new-certs/Trust"
cert-sync --user "$data/portal.example.pem" > /dev/null
"$@"
