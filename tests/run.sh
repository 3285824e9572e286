#!/usr/bin/env bash
# Builds the library and runs its tests under Mono against MariaDB on 127.0.0.1, installing and starting what is missing.
set -euo pipefail
cd "$(dirname "$0")/.."
dpkg -s mono-devel mariadb-server >/dev/null 2>&1 || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mariadb-server; }
if ! mysqladmin ping >/dev/null 2>&1; then
	mysqld_safe --user=mysql --bind-address=127.0.0.1 >/dev/null 2>&1 &
	for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
for db in pos_from_shop pos_to_shop; do
	mysql -uroot -e "DROP DATABASE IF EXISTS $db; CREATE DATABASE $db;
		CREATE USER IF NOT EXISTS 'posdelivery'@'127.0.0.1' IDENTIFIED BY 'posdelivery'; GRANT ALL ON $db.* TO 'posdelivery'@'127.0.0.1';"
	mysql -uroot $db < src/DeliveryTransferSchema.sql
done
dotnet build tests
mono "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/POSManageDataDeliveryTransfer.Tests.dll
