#!/usr/bin/env bash
# Starts, on 127.0.0.1, the servers the tests talk to; each is left alone when it already runs.
set -uo pipefail
pgrep -x mosquitto >/dev/null || mosquitto -d -p 1883 >/dev/null 2>&1
pgrep -f 'stubs/LocalService/bin/Debug/LocalService.exe' >/dev/null || { dotnet build stubs/LocalService/LocalService.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (mono stubs/LocalService/bin/Debug/LocalService.exe 8064 stubs/LocalService/bin/Debug/files >/dev/null 2>&1 &); }
pgrep -f 'LocalService.exe 18064' >/dev/null || { dotnet build stubs/LocalService/LocalService.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (cd stubs/LocalService/bin/Debug && exec mono LocalService.exe 18064 "$OLDPWD/tests/bin/Debug/EvlaVanServer" 5.0.10.1) >/dev/null 2>&1 & }
pgrep -f 'stubs/PayGateway/bin/Debug/PayGateway.exe' >/dev/null || { dotnet build stubs/PayGateway/PayGateway.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (mono stubs/PayGateway/bin/Debug/PayGateway.exe 127.0.0.1 18716 >/dev/null 2>&1 &); }
mariadb-admin ping >/dev/null 2>&1 || { [ -d /var/lib/mysql/mysql ] || mysql_install_db --user=mysql >/dev/null 2>&1; (mysqld_safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &); for i in $(seq 30); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done; }
mariadb -uroot < 018_voicerec/voicerec_mysql.sql
pgrep -f 'Xvfb :99' >/dev/null || (Xvfb :99 -nolisten tcp >/dev/null 2>&1 &)
# MariaDB on the port and with the root password the program's DatabaseConfig names.
if ! mysqladmin -h127.0.0.1 -P6307 -uroot -p'<db-password>' ping >/dev/null 2>&1; then
  db=/var/lib/zenraren-db
  [ -d $db/mysql ] || mariadb-install-db --user=mysql --datadir=$db >/dev/null
  mkdir -p /run/mysqld && chown mysql /run/mysqld
  (mariadbd --user=mysql --datadir=$db --port=6307 --bind-address=127.0.0.1 --socket=/run/mysqld/zenraren.sock \
    --pid-file=/run/mysqld/zenraren.pid --skip-log-error >/dev/null 2>&1 &)
  for i in $(seq 60); do mysqladmin --socket=/run/mysqld/zenraren.sock -uroot ping >/dev/null 2>&1 && break; sleep 0.5; done
  mysql --socket=/run/mysqld/zenraren.sock -uroot -e "ALTER USER 'root'@'localhost' IDENTIFIED BY '<db-password>'; FLUSH PRIVILEGES;" 2>/dev/null || true
fi
# RabbitMQ with the MQ user, password and virtual host BaseWebManager names. A broker that answers
# status may still be starting (the package install starts one), so wait for its application either way.
rabbitmqctl -q status >/dev/null 2>&1 || pgrep -f 'beam.*rabbit' >/dev/null || rabbitmq-server -detached >/dev/null 2>&1
for i in $(seq 60); do rabbitmqctl -q await_startup >/dev/null 2>&1 && break; sleep 1; done
rabbitmqctl -q list_vhosts 2>/dev/null | grep -qx data_exchange || {
  rabbitmqctl -q add_vhost data_exchange
  rabbitmqctl -q add_user admin 'YOUR_MQ_PASSWORD'
  rabbitmqctl -q set_permissions -p data_exchange admin '.*' '.*' '.*'
} >/dev/null 2>&1
pgrep -f 'stubs/CloudApi/bin/Debug/CloudApi.exe' >/dev/null || { dotnet build stubs/CloudApi/CloudApi.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (mono stubs/CloudApi/bin/Debug/CloudApi.exe 127.0.0.1 18731 >/dev/null 2>&1 &); }
pgrep -f 'stubs/SmsGateway/bin/Debug/SmsGateway.exe' >/dev/null || { dotnet build stubs/SmsGateway/SmsGateway.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (mono stubs/SmsGateway/bin/Debug/SmsGateway.exe 127.0.0.1 18741 >/dev/null 2>&1 &); }
