#!/usr/bin/env bash
# Builds the solution and runs its tests against a MariaDB on this machine (idempotent).
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start
fi

mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS braritor;
CREATE USER IF NOT EXISTS 'braritor'@'localhost' IDENTIFIED BY 'braritor';
CREATE USER IF NOT EXISTS 'braritor'@'127.0.0.1' IDENTIFIED BY 'braritor';
GRANT ALL PRIVILEGES ON braritor.* TO 'braritor'@'localhost';
GRANT ALL PRIVILEGES ON braritor.* TO 'braritor'@'127.0.0.1';
SQL
mariadb braritor < Braritor.IO.Base/Database/XDB/schema.sql

export BRARITOR_XDB_CONNECTION="Server=localhost;Port=3306;Database=braritor;User ID=braritor;Password=braritor"

dotnet build Braritor.sln
dotnet test tests --no-build
