<?php
// Stand-in for the game's web API: every Ressource row, its otherInfo decoded into an object.
require __DIR__ . '/rows.php';
$rows = rows('SELECT * FROM Ressource ORDER BY id');
foreach ($rows as &$row) {
    $row['otherInfo'] = json_decode($row['otherInfo']);
}
echo json_encode($rows);
