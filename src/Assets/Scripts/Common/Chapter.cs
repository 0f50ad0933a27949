/*
 * Immutable record of one chapter: its identifier, its ordered levels, the point cost compared
 * with the player's points, and the resource folder that holds its level files.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class Chapter
    {
        public ChapterId Id
        {
            get;
            private set;
        }
        public int Cost{ 
			get;
			private set; 
		}
        public string Folder { get; private set; }
        public Level[] Levels { get; private set; }

        /// <summary>
        /// Levels is stored as given, so its order must match each level's Index.
        /// </summary>
        public Chapter(ChapterId id, Level[] levels, int cost, string folder)
        {
            Folder = folder;
            Levels = levels;
            Id = id;
            Cost = cost;
        }
    }
}
