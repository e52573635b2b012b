<?php
// Stand-in for the game's web API (not in the first commit): connects with the posted settings, runs one prepared
// statement with the posted values and echoes its rows as JSON.
function rows($sql, ...$values)
{
    $db = new mysqli($_POST['servername'], $_POST['username'], $_POST['password'], $_POST['dbname']);
    $statement = $db->prepare($sql);
    if ($values) {
        $statement->bind_param(str_repeat('s', count($values)), ...$values);
    }
    $statement->execute();
    return $statement->get_result()->fetch_all(MYSQLI_ASSOC);
}
