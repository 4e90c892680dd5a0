// Stands in for TextMesh Pro: TMP_Text, TextMeshPro, TextMeshProUGUI and TMP_TextInfo (text kept, no rendering).
using UnityEngine;

namespace TMPro {
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic {
		[SerializeField] string m_text;
		TMP_TextInfo m_textInfo;

		public virtual string text {
			get { return m_text; }
			set { m_text = value; }
		}

		public TMP_TextInfo textInfo {
			get { return m_textInfo ?? (m_textInfo = new TMP_TextInfo { textComponent = this }); }
		}

		// Size at the default font size of 36: a line per row, each character about half the size wide.
		public Vector2 GetPreferredValues () {
			string[] lines = (m_text ?? "").Split('\n');
			int widest = 0;
			foreach (string l in lines) if (l.Length > widest) widest = l.Length;
			return new Vector2(widest * 18f, lines.Length * 36f);
		}
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }

	public class TMP_TextInfo {
		public TMP_Text textComponent;
	}
}
