#!/bin/bash
# bash run.sh start | stop | test
cd "$(dirname "$0")"
R=$PWD/run
DB=src/Charityyy/App_Data/charity.db

start() {
    mkdir -p $R/tmp
    dotnet build src/Charityyy -nologo -v q && dotnet build src/CharityServices -nologo -v q || exit 1
    [ -f $DB ] || sqlite3 $DB < src/Charityyy/App_Data/charity.sql
    [ -f $R/cert.pem ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
        -keyout $R/key.pem -out $R/cert.pem 2>/dev/null
    PYTHONUNBUFFERED=1 /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 > $R/mail.log 2>&1 &
    echo $! > $R/smtp.pid
    fastcgi-mono-server4 /applications=/:$PWD/src/Charityyy /socket=tcp:127.0.0.1:9001 > $R/site.log 2>&1 &
    echo $! > $R/site.pid
    fastcgi-mono-server4 /applications=/:$PWD/src/CharityServices /socket=tcp:127.0.0.1:9002 > $R/api.log 2>&1 &
    echo $! > $R/api.pid
    nginx -p $R/ -c $PWD/nginx.conf || exit 1
    for i in $(seq 120); do curl -skf -o /dev/null https://localhost:44304/Home/Index && break; sleep 1; done
    echo "Charityyy: https://localhost:44304/  CharityServices: http://localhost:44305/api/Default  mail: $R/mail.log"
}

stop() {
    for p in $R/*.pid; do [ -f $p ] && kill $(cat $p) 2>/dev/null; rm -f $p; done
}

case "$1" in
    start) start ;;
    stop) stop ;;
    test) start; dotnet test tests; rc=$?; stop; exit $rc ;;
    *) echo "usage: bash run.sh start | stop | test"; exit 2 ;;
esac
