<?php
// Stand-in for the game's web API: the job levels of the player `who`.
require __DIR__ . '/rows.php';
echo json_encode(rows('SELECT idJob, level FROM PlayerJob WHERE idPlayer = ?', $_POST['who']));
