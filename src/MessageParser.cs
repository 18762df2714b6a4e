/*
 * Reads one robot record from a server message, starting at a caller-supplied field index.
 */
using PlayerIOClient;
using System;

static class MessageParser
{
    /// <summary>
    /// Reads exactly 18 fields in a fixed order and advances the shared index past them. A caller
    /// that starts at index 1 continues at 19, which lets LoadPlayerRentalsService read its own
    /// fields straight after the record. Both dates are built from tick counts. The class is cast
    /// from an int without a range check, so an unknown number becomes an unnamed RobotClass value.
    /// </summary>
    public static RobotRecord ReadRecord(Message message, ref uint messageCounter)
    {
        uint ID = message.GetUInt(messageCounter++);
        string name = message.GetString(messageCounter++);
        string creatorName = message.GetString(messageCounter++);
        string description = message.GetString(messageCounter++);
        uint numberOfComments = message.GetUInt(messageCounter++);
        double rating = message.GetDouble(messageCounter++);
        double ratingWeight = message.GetDouble(messageCounter++);
        uint numberOfVisits = message.GetUInt(messageCounter++);
        RobotClass robotClass = (RobotClass) message.GetInt(messageCounter++);
        uint numberOfUpdates = message.GetUInt(messageCounter++);
        DateTime lastUpdate = new DateTime(message.GetLong(messageCounter++));
        bool isPublic = message.GetBoolean(messageCounter++);
        bool isDisabled = message.GetBoolean(messageCounter++);
        string groupId = message.GetString(messageCounter++);
        DateTime timeCreated = new DateTime(message.GetLong(messageCounter++));
        uint currentPlayers = message.GetUInt(messageCounter++);
        uint totalPlayers = message.GetUInt(messageCounter++);
        uint favoriteVotes = message.GetUInt(messageCounter++);

        return new RobotRecord(ID, name, creatorName, description, numberOfComments, rating, ratingWeight, numberOfVisits, robotClass, numberOfUpdates, lastUpdate, isPublic, isDisabled, groupId, timeCreated, currentPlayers, totalPlayers, favoriteVotes);
    }
}
