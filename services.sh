#!/usr/bin/env bash
# Installs (when missing) and starts MariaDB and the web API stand-in, creates database `game` and user game/game,
# loads db/schema.sql. Safe to run twice; servers run detached, their output in /tmp.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null || ! command -v php >/dev/null || ! php -m | grep -q mysqli; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server php-cli php-mysql >/dev/null
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  setsid nohup mariadbd-safe --user=mysql >/tmp/mariadb.log 2>&1 < /dev/null &
  for _ in $(seq 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 0.5; done
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS game;
  CREATE USER IF NOT EXISTS 'game'@'localhost' IDENTIFIED BY 'game'; GRANT ALL ON game.* TO 'game'@'localhost';
  CREATE USER IF NOT EXISTS 'game'@'%' IDENTIFIED BY 'game'; GRANT ALL ON game.* TO 'game'@'%';"
mariadb game < db/schema.sql
if ! curl -s -o /dev/null http://localhost:8088/unityPHP/JobData.php; then
  setsid nohup php -S localhost:8088 -t stubs >/tmp/webapi.log 2>&1 < /dev/null &
  for _ in $(seq 40); do curl -s -o /dev/null http://localhost:8088/unityPHP/JobData.php && break; sleep 0.25; done
fi
