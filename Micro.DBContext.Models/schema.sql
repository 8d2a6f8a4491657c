-- The tables that AppDBContext maps its entities to, for SQLite (which stands in for SQL Server).
-- Create a database with: sqlite3 app.db < Micro.DBContext.Models/schema.sql
CREATE TABLE Miscellaneous (
    id INTEGER PRIMARY KEY,
    key NVARCHAR,
    value NVARCHAR
);

CREATE TABLE PieceCategories (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    isPublished BIT,
    isDeleted BIT
);

CREATE TABLE ArtistCategories (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    isPublished BIT,
    isDeleted BIT
);

CREATE TABLE Countries (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    isPublished BIT,
    isDeleted BIT
);

CREATE TABLE Artists (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    mainImage NVARCHAR,
    description NVARCHAR,
    Position NVARCHAR,
    dob DATETIME,
    facebookLink NVARCHAR,
    instagramLink NVARCHAR,
    twitterLink NVARCHAR,
    categoryId INT REFERENCES ArtistCategories (id),
    countryId INT REFERENCES Countries (id),
    priority INT NOT NULL,
    isFeatured BIT NOT NULL,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL,
    dateCreated DATETIME NOT NULL
);

CREATE TABLE Galleries (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    description NVARCHAR,
    image NVARCHAR,
    location NVARCHAR,
    priority INT NOT NULL,
    isFeatured BIT NOT NULL,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL,
    dateCreated DATETIME NOT NULL
);

CREATE TABLE GallerySlides (
    id INTEGER PRIMARY KEY,
    galleryId INT NOT NULL REFERENCES Galleries (id),
    image NVARCHAR,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL
);

CREATE TABLE Pieces (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    mainImage NVARCHAR,
    smallDescription NVARCHAR,
    description NVARCHAR,
    htmlDescription NVARCHAR,
    info NVARCHAR,
    quantity INT NOT NULL,
    isUnique BIT NOT NULL,
    isSold BIT NOT NULL,
    isInquiry BIT NOT NULL,
    isBuyNow BIT NOT NULL,
    date DATETIME NOT NULL,
    price DECIMAL(18, 2) NOT NULL,
    isLandscape BIT,
    categoryId INT REFERENCES PieceCategories (id),
    artistId INT REFERENCES Artists (id),
    galleryId INT REFERENCES Galleries (id),
    priority INT NOT NULL,
    isFeatured BIT NOT NULL,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL,
    dateCreated DATETIME NOT NULL
);

CREATE TABLE PieceGalleries (
    id INTEGER PRIMARY KEY,
    pieceId INT REFERENCES Pieces (id),
    image NVARCHAR,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL
);

CREATE TABLE PieceInquiries (
    id INTEGER PRIMARY KEY,
    pieceId INT NOT NULL,
    name NVARCHAR,
    email NVARCHAR,
    phoneNumber NVARCHAR,
    message NVARCHAR,
    dateCreated DATETIME NOT NULL
);

CREATE TABLE ContactInfoes (
    id INTEGER PRIMARY KEY,
    email NVARCHAR,
    phoneNumber NVARCHAR,
    location NVARCHAR
);

CREATE TABLE ContactInquiries (
    id INTEGER PRIMARY KEY,
    name NVARCHAR,
    email NVARCHAR,
    phoneNumber NVARCHAR,
    subject NVARCHAR,
    message NVARCHAR,
    dateCreated DATETIME NOT NULL
);

CREATE TABLE Ads (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    description NVARCHAR,
    buttonText NVARCHAR,
    image NVARCHAR,
    imageWide NVARCHAR,
    link NVARCHAR,
    position INT NOT NULL,
    clicks INT NOT NULL,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL
);

CREATE TABLE Corporates (
    id INTEGER PRIMARY KEY,
    tag NVARCHAR,
    page NVARCHAR,
    mainDescription NVARCHAR,
    backgroundImage NVARCHAR
);

CREATE TABLE CorporateInfoes (
    id INTEGER PRIMARY KEY,
    corporateId INT NOT NULL REFERENCES Corporates (id),
    key NVARCHAR,
    value NVARCHAR,
    type INT NOT NULL
);

CREATE TABLE FeaturedOns (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    logo NVARCHAR,
    priority INT NOT NULL,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL
);

CREATE TABLE Socials (
    id INTEGER PRIMARY KEY,
    title NVARCHAR,
    link NVARCHAR,
    isPublished BIT NOT NULL,
    isDeleted BIT NOT NULL
);

CREATE TABLE NewsletterSubscriptions (
    id INTEGER PRIMARY KEY,
    email NVARCHAR,
    dateCreated DATETIME NOT NULL
);
