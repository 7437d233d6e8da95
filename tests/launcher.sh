#!/bin/bash
# Builds the launcher and PS Diagram's stand-in jar, then starts the launcher under mono, one check a job.
cd "$(dirname "$0")/.." || exit 1
dotnet build src/launcher/PSDiagramLauncher/PSDiagramLauncher || exit 1
exe=$PWD/src/launcher/PSDiagramLauncher/PSDiagramLauncher/bin/Debug/net48/PSDiagramLauncher.exe
tmp=$(mktemp -d)
javac -d "$tmp" stubs/PSDiagram.java && jar cfe "$tmp/plain.jar" PSDiagram -C "$tmp" PSDiagram.class || exit 1
printf '#!/bin/sh\nexec java -jar "$0" "$@"\n' | cat - "$tmp/plain.jar" > stubs/psdiagram.jar && chmod +x stubs/psdiagram.jar
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -nolisten tcp & trap "kill $!" EXIT
    export DISPLAY=:97; sleep 2
fi
unset JAVA_HOME
passed=0 failed=0

# run DIR DIALOG EXE ARGS...: starts EXE with ARGS from DIR, answers DIALOG with OK,
# and keeps in $out what the launcher and PS Diagram printed, then the exit code
run() {
    local dir=$1 dialog=$2 answer=; shift 2
    [ -z "$dialog" ] || { timeout 30 xdotool search --sync --onlyvisible --name "^$dialog\$" windowfocus --sync key Return >/dev/null 2>&1 & answer=$!; }
    out=$(cd "$dir" && timeout 60 mono "$@" 2>&1; echo "exit $?")
    [ -z "$answer" ] || wait $answer
}
# check NAME EXPECTED...: passes when $out holds every EXPECTED
check() {
    local name=$1 want; shift
    for want; do
        if [[ $out != *"$want"* ]]; then
            echo "FAIL $name: no \"$want\" in: $out"; failed=$((failed + 1)); return
        fi
    done
    echo "ok $name"; passed=$((passed + 1))
}
started="PS Diagram started with 2 arguments: my diagram.psd | -v"
mkdir "$tmp/empty"
for dir in bundled beside nojre noexec; do cp -r stubs "$tmp/$dir"; done
cp "$exe" "$tmp/beside/"
rm -r "$tmp/nojre/jre"
chmod -x "$tmp/noexec/jre/bin/javaw.exe"

run "$tmp/bundled" "" "$exe" "my diagram.psd" -v
check "bundled JRE, jar in the current folder" "$started" "exit 0"
run "$tmp/noexec" "" "$tmp/beside/PSDiagramLauncher.exe" "my diagram.psd" -v
check "bundled JRE, jar beside the launcher before the current folder's" "$started" "exit 0"
JAVA_HOME=$PWD/stubs/jre run "$tmp/nojre" "" "$exe" "my diagram.psd" -v
check "JAVA_HOME's javaw.exe" "$started" "exit 0"
run "$tmp/nojre" "Chyba: jre nebyl nenalezen" "$exe" "my diagram.psd" -v
check "no JRE: warning, then the jar itself" "$started" "exit 0"
run "$tmp/empty" "Chyba: soubor nenalezen" "$exe"
check "no psdiagram.jar: error" "exit 1"
run "$tmp/noexec" "Chyba" "$exe"
check "unexpected error" "Unhandled exception: " "exit 2"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
