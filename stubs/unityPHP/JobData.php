<?php
// Stand-in for the game's web API: the job catalogue.
require __DIR__ . '/rows.php';
echo json_encode(rows('SELECT id, name, colorJob FROM Job ORDER BY id'));
