// Stand-in for TextMeshPro (TMPro): a text that counts its characters on ForceMeshUpdate and shows
// the first maxVisibleCharacters of them.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : Component
	{
		public string text = "";
		public int maxVisibleCharacters = 99999;
		public readonly TMP_TextInfo textInfo = new();
		public void ForceMeshUpdate() => textInfo.characterCount = text.Length;
	}

	public class TMP_TextInfo
	{
		public int characterCount;
	}
}
