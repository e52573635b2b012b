<?php
// Stand-in for the game's web API: money and time units of the player `login`.
require __DIR__ . '/rows.php';
echo json_encode(rows('SELECT money, timeUnit FROM Player WHERE login = ?', $_POST['login']));
