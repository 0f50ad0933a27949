/*
 * Immutable description of one level: its chapter, its zero-based position in that chapter, its
 * point reward, its hint text and its resource file name, all fixed at construction.
 */
using UnityEngine;
namespace Assets.Scripts.Common
{
    public class Level
    {
        public ChapterId Chapter { 
			get; 
			private set; 
		}
		public int Index 
		{ 
			get; 
			private set; 
		}
		public int Quantity 
		{ 
			get; 
			private set; 
		}  
        public string Hint { get; private set; }
        public string File { get; private set; }
		
		/// <summary>
		/// The cost argument becomes Quantity, the points SetLevelCompleted adds on a first
		/// completion.
		/// </summary>
		public Level(ChapterId chapterEnum, int index, int cost, string hint, string file)
		{
            Chapter = chapterEnum;
			Index = index;
			Quantity = cost;
            Hint = hint;
            File = file;
		}
    }
}
