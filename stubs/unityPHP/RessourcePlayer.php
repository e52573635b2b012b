<?php
// Stand-in for the game's web API: the resources that the player `who` holds.
require __DIR__ . '/rows.php';
echo json_encode(rows('SELECT idRessource, quantity FROM RessourcePlayer WHERE idPlayer = ?', $_POST['who']));
