#!/bin/sh
# Builds Hunt.exe, checks its self-test and launch.
dotnet build src/build -o bin || exit 1
pass=0 fail=0
check() { if [ $? = 0 ]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi; }
mono bin/Hunt.exe --self-test; check self-test
data=$(mktemp -d) edge=$data/Microsoft/Edge/Application
page=$data/VALNOLIO/Tools/Hunt/index.html
printf '#!/bin/sh\necho "$@" >%s/args\n' $data | install -D /dev/stdin $edge/msedge.exe
XDG_DATA_HOME=$data mono bin/Hunt.exe && for i in 1 2 3 4 5; do [ -f $data/args ] || sleep 1; done &&
cmp $page src/build/tool.html && [ "$(cat $data/args)" = "--new-window --app=file://$page" ]; check launch
echo "$pass passed, $fail failed"
[ $fail = 0 ]
