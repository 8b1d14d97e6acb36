-- The database's final schema, as the migrations and the model describe it, for SQLite.
CREATE TABLE AspNetUsers (
    Id TEXT NOT NULL PRIMARY KEY,
    UserName TEXT NOT NULL UNIQUE,
    Email TEXT,
    PasswordHash TEXT,
    SecurityStamp TEXT,
    PhoneNumber TEXT,
    FirstName TEXT,
    LastName TEXT,
    ChildName TEXT,
    Province TEXT,
    IsRulesAgree INTEGER NOT NULL DEFAULT 0,
    OptIn INTEGER NOT NULL DEFAULT 0,
    IsRegistered INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE Lessons (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    IsActive INTEGER NOT NULL,
    Title TEXT,
    Content TEXT,
    TitleFrench TEXT,
    ContentFrench TEXT,
    Image TEXT,
    Thumbnail TEXT,
    Color TEXT
);

CREATE TABLE Articles (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    IsActive INTEGER NOT NULL,
    Title TEXT,
    Content TEXT,
    TitleFrench TEXT,
    ContentFrench TEXT,
    Description TEXT,
    DescriptionFrench TEXT,
    Image TEXT,
    Thumbnail TEXT,
    LessonId INTEGER NOT NULL REFERENCES Lessons (Id) ON DELETE CASCADE
);

CREATE TABLE Recipes (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    IsActive INTEGER NOT NULL,
    IsWinner INTEGER NOT NULL DEFAULT 0,
    WinnerName TEXT,
    Title TEXT,
    Content TEXT,
    TitleFrench TEXT,
    ContentFrench TEXT,
    Image TEXT,
    Thumbnail TEXT,
    CreatedDate TEXT NOT NULL,
    LessonId INTEGER REFERENCES Lessons (Id),
    UserId TEXT REFERENCES AspNetUsers (Id)
);

CREATE TABLE Ingredients (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    Content TEXT,
    ContentFrench TEXT,
    RecipeId INTEGER NOT NULL REFERENCES Recipes (Id) ON DELETE CASCADE
);

CREATE TABLE Steps (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    Content TEXT,
    ContentFrench TEXT,
    RecipeId INTEGER NOT NULL REFERENCES Recipes (Id) ON DELETE CASCADE
);

CREATE TABLE Games (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    IsActive INTEGER NOT NULL,
    Title TEXT,
    Content TEXT,
    TitleFrench TEXT,
    ContentFrench TEXT,
    Image TEXT,
    Thumbnail TEXT,
    ImageFrench TEXT,
    ThumbnailFrench TEXT,
    Color TEXT,
    Path TEXT,
    PathFrench TEXT
);

CREATE TABLE Videos (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DisplayOrder INTEGER NOT NULL,
    IsActive INTEGER NOT NULL,
    PlatformId TEXT,
    VideoLink TEXT,
    Title TEXT,
    FrenchTitle TEXT,
    Content TEXT,
    Image TEXT,
    Thumbnail TEXT,
    ExternalUrl TEXT,
    ExternalFrenchUrl TEXT,
    LessonId INTEGER NOT NULL REFERENCES Lessons (Id) ON DELETE CASCADE
);

CREATE TABLE Polls (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Question TEXT,
    QuestionFrench TEXT,
    Answer1 TEXT,
    Answer1French TEXT,
    Answer2 TEXT,
    Answer2French TEXT,
    Answer3 TEXT,
    Answer3French TEXT,
    Answer4 TEXT,
    Answer4French TEXT,
    Answer5 TEXT,
    Answer5French TEXT,
    Id1 INTEGER NOT NULL,
    Id2 INTEGER,
    Id3 INTEGER,
    Id4 INTEGER,
    Id5 INTEGER,
    PollId INTEGER NOT NULL,
    CorrectAnswerId INTEGER,
    CorrectText TEXT,
    IncorrectText TEXT,
    CorrectTextFrench TEXT,
    IncorrectTextFrench TEXT,
    StartDate TEXT NOT NULL
);

CREATE TABLE Points (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT,
    PostID INTEGER NOT NULL DEFAULT 0,
    Type INTEGER NOT NULL,
    Data TEXT,
    AssociatedPostID INTEGER NOT NULL DEFAULT 0,
    CreationDate TEXT NOT NULL,
    DeleteDate TEXT NOT NULL
);

CREATE INDEX IX_Points_UserName ON Points (UserName);
