/*
 * Drives face textures by registering controllers with the base class: a fixed "base" layer, a
 * mood layer, an optional blink and a speech layer. SetMood sets the level and replaces the mood
 * layer and the blink, while the speech calls add or clear a layer whose frames change at random
 * intervals.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation {
	using System;
	using System.Collections.Generic;
	using Mogre;
	
	[Serializable]
	internal class FacialAnimation : TextureAnimation {
		private FacialAnimation() {
		}

		public FacialAnimation(Entity oEntity, string sGender, string sStyle, Func<string, string, string, MaterialPtr> materialFactory) : base(oEntity, sGender, sStyle, materialFactory) {
			SetStatic("base", new TextureAnimationStatic("neutral"));
			SetMood("happy", 1);
		}
		
		public void SetMood(string sMood, int iLevel) {
			Level = iLevel;
			
			SetStatic("default", new TextureAnimationStatic(sMood));
			
			// Example: Do not blink on arrogant-1 mood, but DO blink on arrogant-3
			if (_DoBlink(sMood, iLevel))
				SetPeriodic("blink", new TextureAnimationPeriodic("blink", 2000, 5000, 100));
			else
				SetPeriodic("blink", null);
		}
		
		public void SetSpeakStart() {
			SetAnimated("speech", new TextureAnimationAnimated("speech", 50, 200));
		}
		
		public void SetSpeakEnd() {
			SetAnimated("speech", null);
		}

		/// <summary>
		/// Built on the first _DoBlink call and shared by all instances. Keys are "mood-level" such
		/// as "sad-3", and the values are unused. Any pair in this list gets no blink.
		/// </summary>
		private static SortedList<string, string> m_oDontBlinks;
		
		private bool _DoBlink(string sMood, int iLevel) {
			if (m_oDontBlinks == null) {
				m_oDontBlinks = new SortedList<string, string>();
				m_oDontBlinks.Add("arrogant-1", "");
				m_oDontBlinks.Add("happy-3", "");
				m_oDontBlinks.Add("innocent-1", "");
				m_oDontBlinks.Add("painful-1", "");
				m_oDontBlinks.Add("sad-3", "");
			}
			
			if (m_oDontBlinks.ContainsKey(sMood + "-" + iLevel))
				return false;
				
			return true;
		}
	}
}
