#!/bin/bash
# Starts the built program as a user does, under X, presses OK on the box it shows,
# and checks the log and what the player stand-in printed.
cd "$(dirname "$0")/.."
exe=bin/Debug/net48/OpenPlsInWMP.exe log=bin/Debug/net48/OpenPlsInWMP.log t=$(mktemp -d)
pass=0 fail=0
# run ARGS: box is 1 when a box was shown; t/out holds the player's arguments
run() {
  box=0; PATH=${P-$PWD/stubs:$PATH} timeout 60 mono $exe "$@" >$t/out &
  while kill -0 $! 2>/dev/null; do
    w=$(xdotool search --name "Open PLS In WMP") && box=1 && xdotool windowfocus --sync $w key Return
    sleep 0.5
  done
}
pls() { printf "$1" >$t/p.pls; rm -f $log; run $t/p.pls; }
check() { if eval "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi; }

pls '[playlist]\nFile1=http://127.0.0.1:8000/live\nFile2=http://127.0.0.1:8000/b\n'
check "open a playlist" '[ "$(cat $t/out)" = http://127.0.0.1:8000/live ] && [ $box = 0 ] && [ ! -e $log ]'
LANG=tr_TR.UTF-8 pls 'FILE1="http://127.0.0.1/a b"\nfile1=http://127.0.0.1/second\n'
check "key in any case, also in a Turkish locale, quotes stripped, first entry only" '[ "$(cat $t/out)" = "http://127.0.0.1/a b" ]'
pls '[playlist]\nNumberOfEntries=0\n'; run /dev/null
check "playlist error, also for an empty file; the log appends" \
  '[ $box = 1 ] && [ ! -s $t/out ] && [ $(grep -c "Stream not found$" $log) = 2 ]'
# In a zone where it is now 15:xx, so a 12-hour clock would log 03
k=$(( (39 - 10#$(date -u +%H)) % 24 )); [ $k -gt 14 ] && k=$((k - 24))
export TZ=Etc/GMT$([ $k -ge 0 ] && echo -$k || echo +$((-k)))
rm -f $log; run
check "about box, logged with the date and 24-hour time" \
  '[ $box = 1 ] && grep -q "^$(date "+%m/%d/%Y %H"):..:..	About box$" $log'
unset TZ
rm -f $log; run $t/missing.pls
check "missing playlist" '[ $box = 1 ] && grep -q FileNotFoundException $log'
P=/usr/bin:/bin pls 'File1=http://127.0.0.1/x\n'
check "player missing from PATH" '[ $box = 1 ] && grep -q Win32Exception $log'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
