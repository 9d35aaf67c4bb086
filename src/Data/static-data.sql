-- The game's static data in its plainest working form: the tables that the schema classes of
-- src/Game/DB/Schema.cs read. The server stand-in builds the SQLite database from this file.

CREATE TABLE Decks (
	Id INTEGER PRIMARY KEY,
	RowName TEXT NOT NULL,
	DeckType TEXT NOT NULL,
	NumberOfQuestions INTEGER NOT NULL,
	NumberOfNorsavanAnswers INTEGER NOT NULL,
	Cost INTEGER NOT NULL,
	MainColor TEXT NOT NULL,
	OtherColor TEXT NOT NULL,
	QuestionColor TEXT NOT NULL,
	OnFreeSale INTEGER NOT NULL
);

-- One deck for each question family of src/LocKeys; the counts are those of its keys.
INSERT INTO Decks (RowName, DeckType, NumberOfQuestions, NumberOfNorsavanAnswers, Cost, MainColor, OtherColor, QuestionColor, OnFreeSale) VALUES
	('wordup', 'standard', 234, 3, 0, '#95C351', '#5E8A22', '#95C351', 0),
	('fact', 'standard', 262, 0, 0, '#1B9CA9', '#0E5E66', '#1B9CA9', 0),
	('name', 'names_player', 201, 0, 0, '#FF7557', '#B5432B', '#FF7557', 0),
	('animals', 'standard', 202, 0, 0, '#F2B134', '#A87614', '#F2B134', 0),
	('wordupswitch', 'standard', 261, 0, 150, '#A24E94', '#6B2C60', '#A24E94', 1),
	('proverbs', 'standard', 191, 0, 200, '#4A7BD0', '#2A4E8C', '#4A7BD0', 0),
	('poetry', 'standard', 185, 0, 250, '#D04A7B', '#8C2A4E', '#D04A7B', 0),
	('law', 'standard', 195, 0, 300, '#6D6D6D', '#3A3A3A', '#6D6D6D', 0);

CREATE TABLE GameProperties (
	Name TEXT PRIMARY KEY,
	Value TEXT NOT NULL
);

INSERT INTO GameProperties (Name, Value) VALUES
	('AppStoreUrl', 'https://store.example/apps/party-game'),
	('CloudFrontPhotoBaseURL', ''),
	('GameTimeoutInSeconds', '86400'),
	('LoginBonusResetTime', '08:00:00'),
	('MaxPlayersPerGame', '8'),
	('MinPlayersPerGame', '3'),
	('ShortMaxRounds', '3'),
	('MediumMaxRounds', '5'),
	('LongMaxRounds', '10'),
	('MinClientVersion', '8.0.0'),
	('RateAppPopupWaitDuration', '259200'),
	('S3PhotoBucket', 'player-photos'),
	('S3PhotoKey', 'stand-in-access-key'),
	('S3PhotoSecret', 'stand-in-secret-key'),
	('S3PhotoPrefix', 'photos/');

CREATE TABLE Loot (
	Id INTEGER PRIMARY KEY,
	ListName TEXT NOT NULL,
	LootType TEXT NOT NULL,
	LootName TEXT,
	Amount INTEGER NOT NULL
);

INSERT INTO Loot (ListName, LootType, LootName, Amount) VALUES
	('normal_login_bonus', 'coins', NULL, 50),
	('video_login_bonus', 'coins', NULL, 100);

CREATE TABLE IapItems (
	RowName TEXT PRIMARY KEY,
	ProductId TEXT NOT NULL
);

INSERT INTO IapItems (RowName, ProductId) VALUES
	('remove_ads', 'com.example.partygame.remove_ads'),
	('wordupswitch', 'com.example.partygame.deck.wordupswitch'),
	('proverbs', 'com.example.partygame.deck.proverbs'),
	('poetry', 'com.example.partygame.deck.poetry'),
	('law', 'com.example.partygame.deck.law');

CREATE TABLE Localization (
	Id INTEGER PRIMARY KEY,
	RowName TEXT NOT NULL,
	Text TEXT NOT NULL
);

-- Rows only for the keys that the code formats with arguments; every other key shows as itself.
INSERT INTO Localization (RowName, Text) VALUES
	('in_play_ui__player_kicked_msg', '{0} was removed from the game.'),
	('login_bonus_ui__collect', 'Collect {0}'),
	('login_ui__insufficient_space', 'Not enough space: {0} more bytes are needed.'),
	('popup_ui__kick_player_confirm', 'Remove {0} from the game?'),
	('profile_ui__name_too_long_error', 'Names can be at most {0} characters long.'),
	('score_ui__accept_player', '{0} wants to join. Let them in?'),
	('score_ui__big_tie', '{0} players are tied for the lead!'),
	('score_ui__one_player_lead', '{0} is in the lead!'),
	('score_ui__player_psych', '{0} psyched you!'),
	('score_ui__round_counter', 'Round {0} of {1}'),
	('score_ui__tied_lead', '{0} and {1} are tied for the lead!'),
	('score_ui__you_psyched_text', 'You psyched {0} players!'),
	('score_ui__you_psyched_text_singular', 'You psyched {0} player!'),
	('score_ui__you_syched_text_nobody', 'You psyched nobody.'),
	('score_ui__your_answer_nobody', 'Nobody picked your answer.'),
	('score_ui__your_answer_plural', '{0} players picked your answer.'),
	('score_ui__your_answer_single', '{0} player picked your answer.'),
	('host_game_ui__number_rounds', '{0} rounds'),
	('name__name_prompt', 'name__name_prompt ({0})');

-- The questions of the names-player deck are formatted with the selected player's name.
INSERT INTO Localization (RowName, Text)
	WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 201)
	SELECT 'name__name_' || i || '_question', 'name__name_' || i || '_question ({0})' FROM n;
