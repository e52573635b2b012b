-- Tables that the game's SQL and the web API read, with the seed rows the game needs. Colours are stored without '#'.
DROP TABLE IF EXISTS RessourcePlayer, PlayerJob, Ressource, Job, Player;

CREATE TABLE Player (login VARCHAR(64) PRIMARY KEY, money INT NOT NULL DEFAULT 0, timeUnit INT NOT NULL DEFAULT 0);
CREATE TABLE Job (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, colorJob VARCHAR(8) NOT NULL);
CREATE TABLE PlayerJob (idPlayer VARCHAR(64), idJob INT, level INT NOT NULL, PRIMARY KEY (idPlayer, idJob));
CREATE TABLE Ressource (id INT PRIMARY KEY, name VARCHAR(64) NOT NULL, level INT NOT NULL, price INT NOT NULL, jobId INT NOT NULL,
  timeUnit INT NOT NULL, colorRessource VARCHAR(8) NOT NULL, otherInfo TEXT, type VARCHAR(32) NOT NULL, isCritical TINYINT NOT NULL, quality VARCHAR(32) NOT NULL);
CREATE TABLE RessourcePlayer (idPlayer VARCHAR(64), idRessource INT, quantity INT NOT NULL, PRIMARY KEY (idPlayer, idRessource));

INSERT INTO Player VALUES ('player1', 100, 20);
INSERT INTO Job VALUES (1, 'Hunter', 'C0392B'), (2, 'Miner', '7F8C8D');
INSERT INTO PlayerJob VALUES ('player1', 2, 3);
INSERT INTO Ressource VALUES
  (1, 'Iron', 1, 10, 2, 4, 'A19D94', '{"Stats":["Strength"]}', 'Ore', 0, 'Common'),
  (2, 'Crystal', 2, 25, 2, 4, '5DADE2', '{"Stats":["Intellect"]}', 'Ore', 0, 'Rare'),
  (3, 'Pickaxe', 1, 50, 2, 4, '8E44AD', '{"Stats":["Strength"]}', 'Equipment', 0, 'Common'),
  (4, 'Leather', 1, 8, 1, 4, 'A0522D', '{"Stats":["Agility"]}', 'Skin', 0, 'Common');
INSERT INTO RessourcePlayer VALUES ('player1', 1, 2), ('player1', 3, 1);
