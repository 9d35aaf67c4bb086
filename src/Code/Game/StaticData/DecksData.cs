/*
 * Loads every row of the deck static-data table into AllDecks as DeckTemplate objects, replacing
 * the earlier contents; a null connection returns early and leaves the list as it was.
 */
using MfUnity;
using SQLite4Unity3d;
using System.Collections.Generic;
using MfUnity.StaticData;
using Game.DB.Schema;

namespace Code.Game.StaticData
{
    public class DecksData : BaseIDBInitialized
    {
        public List<DeckTemplate> AllDecks = new List<DeckTemplate>();

        public DecksData() { }
        public override void InitializeData(SQLiteConnection dbConn)
        {
            if (dbConn == null)
            {
                return;
            }

            // Cleared first so that a second initialization does not duplicate decks.
            AllDecks.Clear();
            foreach(DecksSD decksSD in DecksSD.Table(dbConn))
            {
                AllDecks.Add(new DeckTemplate(decksSD));
            }
        }
    }
}
