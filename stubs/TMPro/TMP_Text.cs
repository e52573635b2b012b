// Stand-in for TextMeshPro's text component (not served by a package registry): the text that the UI shows.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }
}
