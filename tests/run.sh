#!/bin/bash
# Starts the built updater under Mono in a scratch application folder, as an application would.
exe=$(cd "$(dirname "$0")/.." && pwd)/src/bin/Debug/net48/StartStopWindowsUpdater.exe
export MONO_IOMAP=all
pass=0 fail=0
check() { if eval "$2"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }

# the job: the files of Updates replace the old copies, then the first argument is started
app=$(mktemp -d) && cd "$app" && mkdir Updates
echo old > a.txt; echo new > Updates/a.txt; echo b > Updates/b.txt
printf '#!/bin/sh\ntouch marker\n' > start.sh && chmod +x start.sh
mono "$exe" "$app/start.sh"
for i in $(seq 50); do [ -e marker ] && break; sleep 0.1; done
check job '[ "$(cat a.txt)" = new ] && [ "$(cat b.txt)" = b ] && [ -z "$(ls Updates)" ] && [ -e marker ]'

# the error paths: a name taken by a directory stays in Updates, a start that fails still ends with 0
app=$(mktemp -d) && cd "$app" && mkdir Updates a.txt
echo new > Updates/a.txt; echo b > Updates/b.txt
mono "$exe" "$app/missing"; rc=$?
check errors '[ $rc = 0 ] && [ -d a.txt ] && [ -e Updates/a.txt ] && [ "$(cat b.txt)" = b ]'

# an update that cannot be read or moved out of Updates leaves the old copy in place
app=$(mktemp -d) && cd "$app" && mkdir Updates && cp "$exe" .
echo old > a.txt; echo new > Updates/a.txt; chmod 000 Updates/a.txt; chmod 555 Updates
as=; [ "$(id -u)" = 0 ] && chown 65534 . && as="setpriv --reuid=65534 --regid=65534 --clear-groups"
$as mono StartStopWindowsUpdater.exe
check locked '[ "$(cat a.txt)" = old ]'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
