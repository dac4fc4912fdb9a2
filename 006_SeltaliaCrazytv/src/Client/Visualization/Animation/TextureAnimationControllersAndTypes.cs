/*
 * Chooses which texture frames to show for texture-based animations. Textures are grouped by their
 * filename fields into a type, part, level and possibilities tree. Each controller looks up its
 * type by sType in Advance, and its _Advance returns the frames for the elapsed milliseconds. The
 * static controller picks one random possibility per part and keeps it until Level changes or
 * ForceChange is called. The periodic controller alternates between that pick and nothing, and the
 * animated one forces a new pick at random intervals.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Mogre;
	using Seltalia.Crazytv.GameState;
	using Seltalia.Util;
	
	[Serializable]
	public abstract class TextureAnimationController {
		public string sType;

		protected TextureAnimationController() {
		}
		
		public TextureAnimationController(string snType) {
			sType = snType;
		}
		
		/// <summary>
		/// An unknown type is replaced by an empty one, so the controller returns no frames.
		/// </summary>
		public List<TextureAnimationObject> Advance(long lMs, Dictionary<string, TextureAnimationType> oAnims) {
			TextureAnimationType oAnimation;
			if (!oAnims.TryGetValue(sType, out oAnimation))
				oAnimation = new TextureAnimationType("sType");
			return _Advance(lMs, oAnimation);
		}
	
		protected abstract List<TextureAnimationObject> _Advance(long lMs, TextureAnimationType oType);
	}
	
	[Serializable]
	public class TextureAnimationStatic : TextureAnimationController {
		private bool m_bForceDifferent;
		private int m_iLevel;
		private List<TextureAnimationObject> m_oCurrent;
		private int m_iLastRandom = -1;

		protected TextureAnimationStatic() {
		}
		
		public TextureAnimationStatic(string snType) : base(snType) {
		}

		/// <summary>
		/// Changing the level drops the cached pick, so the next Advance chooses again.
		/// </summary>
		public int Level {
			get { return m_iLevel; }
			set {
				if (m_iLevel == value)
					return;
				m_iLevel = value;
				m_oCurrent = null;
				m_iLastRandom = -1;
			}
		}
		
		public void ForceChange() {
			m_bForceDifferent = true;
		}
	
		/// <summary>
		/// The pick is cached in m_oCurrent and rebuilt only when missing or forced. The index in
		/// iRandom is reused for later parts while it fits their possibility count, so parts with
		/// matching lists change together.
		/// </summary>
		protected override List<TextureAnimationObject> _Advance(long lMs, TextureAnimationType oType) {
			if (m_oCurrent == null || m_bForceDifferent) {
				int iRandom = m_iLastRandom;
				if (m_bForceDifferent)
					iRandom = -1;				
				m_oCurrent = new List<TextureAnimationObject>();

				foreach (TextureAnimationPart oPart in oType.Parts.Values) {
					// For example, level 3 with only level 1 present tries 3, 2, 1 and uses 1. If
					// no level down to 0 exists, oLevel stays null and the part is skipped.
					TextureAnimationLevel oLevel = null;

					// This will go from m_iLevel to 0 untill it finds a part it can animate
					for (int j = m_iLevel; !oPart.Levels.TryGetValue(j, out oLevel) && j > 0; j--) {
					}
					
					if (oLevel != null) {
						if (iRandom == -1 || iRandom >= oLevel.Possibilities.Count) {
							iRandom = Seltalia.Util.Random.Next(0, oLevel.Possibilities.Count-1);

							// Pick again until a different possibility is found
							if (!(oLevel.Possibilities.Count <= 1 || iRandom != m_iLastRandom || !m_bForceDifferent)) {
								do {
									iRandom = Seltalia.Util.Random.Next(0, oLevel.Possibilities.Count-1);
								} while (oLevel.Possibilities.Count > 1 && iRandom == m_iLastRandom && m_bForceDifferent);
								
							}
						}
						m_iLastRandom = iRandom;
						m_bForceDifferent = false;

						m_oCurrent.Add(oLevel.Possibilities[iRandom]);
					}
				}
			}
			return m_oCurrent;
		}
	}
	
	[Serializable]
	public class TextureAnimationPeriodic : TextureAnimationStatic {
		public long lMinInterval;
		public long lMaxInterval;
		public long lLength;

		private bool m_bActive;
		private long m_lNextChange;

		private TextureAnimationPeriodic() {
		}

		public TextureAnimationPeriodic(string snType, long lnMinInterval, long lnMaxInterval, long lnLength) : base(snType) {
			sType = snType;
			lMinInterval = lnMinInterval;
			lMaxInterval = lnMaxInterval;
			lLength = lnLength;
			
			m_lNextChange = Seltalia.Util.Random.NextFakeLong(lMinInterval, lMaxInterval);
		}

		/// <summary>
		/// Counts m_lNextChange down and toggles at most once per call. The layer is active for
		/// lLength ms, then inactive for a random interval from NextFakeLong(lMinInterval,
		/// lMaxInterval). While inactive it returns a new empty list; while active it returns the
		/// cached pick. For example, the blink shows for 100 ms, then pauses 2000–5000 ms.
		/// </summary>
		protected override List<TextureAnimationObject> _Advance(long lMs, TextureAnimationType oType) {
			m_lNextChange -= lMs;
			if (m_lNextChange <= 0) {
				m_bActive = !m_bActive;
				if (m_bActive)
					m_lNextChange = lLength;
				else
					m_lNextChange = Seltalia.Util.Random.NextFakeLong(lMinInterval, lMaxInterval);
			}
			
			if (m_bActive)
				return base._Advance(lMs, oType);
			else
				return new List<TextureAnimationObject>();
		}
	}
	
	[Serializable]
	public class TextureAnimationAnimated : TextureAnimationStatic {
		public long lMinInterval;
		public long lMaxInterval;
		
		private long m_lNextChange;

		private TextureAnimationAnimated() {
		}

		public TextureAnimationAnimated(string snType, long lnMinInterval, long lnMaxInterval) : base(snType) {
			sType = snType;
			lMinInterval = lnMinInterval;
			lMaxInterval = lnMaxInterval;
			
			m_lNextChange = Seltalia.Util.Random.NextFakeLong(lMinInterval, lMaxInterval);
		}
	
		/// <summary>
		/// When the timer runs out, ForceChange makes the next pick avoid the previous possibility
		/// where more than one exists, and a new interval is drawn.
		/// </summary>
		protected override List<TextureAnimationObject> _Advance(long lMs, TextureAnimationType oType) {
			m_lNextChange -= lMs;
			if (m_lNextChange <= 0) {
				ForceChange();
				m_lNextChange = Seltalia.Util.Random.NextFakeLong(lMinInterval, lMaxInterval);
			}
			return base._Advance(lMs, oType);
		}
	}
	
	[Serializable]
	public class TextureAnimationObject {
		public bool bIsSet;

		public string sPart;
		public string sType;
		public int iLevel;
		public string sRandom;
		
		public string sTextureName;
		public string sMaterialName;

		private TextureAnimationObject() {
		}

		/// <summary>
		/// Needs exactly six underscore-separated fields; otherwise bIsSet stays false and the
		/// strings stay null. For example, "p_f_mouth_speech_2_b" gives part mouth, type speech,
		/// level 2, random b. A non-numeric level becomes 0, and any file extension stays in
		/// sRandom.
		/// </summary>
		public TextureAnimationObject(string sName) {
			// Prefix_Gender_part_type_level_random.png
			string[] oSplitarray = sName.Split('_');
			if (oSplitarray.Length != 6)
				return;
			sPart = oSplitarray[2];
			sType = oSplitarray[3];
			if (!int.TryParse(oSplitarray[4], out iLevel))
				iLevel = 0;
			sRandom = oSplitarray[5];
			sTextureName = sName;
			sMaterialName = sName;
			bIsSet = true;
		}
	}
	
	public class TextureAnimationType {
		private string m_sName;
		private Dictionary<string, TextureAnimationPart> m_oParts = new Dictionary<string, TextureAnimationPart>();
		
		private TextureAnimationType() {
		}
		
		public TextureAnimationType(string sName) {
			m_sName = sName;
		}
		
		/// <summary>
		/// Creates the part on first use, then files the object under its level.
		/// </summary>
		public void Add(TextureAnimationObject oObject) {
			TextureAnimationPart oPart;
			if (!m_oParts.TryGetValue(oObject.sPart, out oPart)) {
				oPart = new TextureAnimationPart(oObject.sPart);
				m_oParts.Add(oObject.sPart, oPart);
			}
			oPart.Add(oObject);
		}

		public Dictionary<string, TextureAnimationPart> Parts {
			get { return m_oParts; }
		}
	}
	
	public class TextureAnimationPart {
		private string m_sName;
		private Dictionary<int, TextureAnimationLevel> m_oLevels = new Dictionary<int, TextureAnimationLevel>();
		
		private TextureAnimationPart() {
		}
		
		public TextureAnimationPart(string sName) {
			m_sName = sName;
		}
		
		public void Add(TextureAnimationObject oObject) {
			TextureAnimationLevel oLevel;
			if (!m_oLevels.TryGetValue(oObject.iLevel, out oLevel)) {
				oLevel = new TextureAnimationLevel(oObject.iLevel);
				m_oLevels.Add(oObject.iLevel, oLevel);
			}
			oLevel.Add(oObject);
		}

		public Dictionary<int, TextureAnimationLevel> Levels {
			get { return m_oLevels; }
		}
	}
	
	/// <summary>
	/// Holds every possibility for one part at one level; the controllers pick among them by index.
	/// </summary>
	public class TextureAnimationLevel {
		private int m_iLevel;
		private List<TextureAnimationObject> m_oPossibilities = new List<TextureAnimationObject>();

		private TextureAnimationLevel() {
		}

		public TextureAnimationLevel(int iLevel) {
			m_iLevel = iLevel;
		}
		
		public void Add(TextureAnimationObject oObject) {
			m_oPossibilities.Add(oObject);
		}
		
		public List<TextureAnimationObject> Possibilities {
			get { return m_oPossibilities; }
		}
	}
}
