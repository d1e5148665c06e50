-- placeholder
CREATE TABLE SdWaitlists (WaitlistID int IDENTITY(1,1) PRIMARY KEY, ContactID int NULL, OtherAccID int NULL, RateNameID int NULL, UserID int NULL, GroupName nvarchar(100) NULL, Remarks ntext NULL, IsActive bit NOT NULL DEFAULT (1), IsWaitlist bit NOT NULL, DateArrival datetime NOT NULL, DateDeparture datetime NOT NULL, DateCreated datetime NULL, BookedByContactID int NULL, ReferralID int NULL, ChannelID int NULL, VenueID int NULL, Amount decimal(18,2) NULL)
GO
