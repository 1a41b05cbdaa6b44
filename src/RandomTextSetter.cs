/*
 * Each button click fills the linked TextFormatter with random letter groups, which drives its
 * background resizing.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RandomTextSetter : MonoBehaviour
{
    public Button Button;
    public TextFormatter TextFormatter;

    private string rndStr = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM";
    
    private void Start()
    {
        Button.onClick.AddListener(Generate);
    }

    private void Generate()
    {
        StringBuilder sb = new StringBuilder();

        // Integer Random.Range excludes its maximum. This gives 5 to 19 words, each 1 to 7 letters
        // long from rndStr. Every word, including the last, is followed by a space.
        int wordCount = Random.Range(5, 20);

        for (int i = 0; i < wordCount; i++)
        {
            int letterCount = Random.Range(1, 8);

            for (int j = 0; j < letterCount; j++)
            {
                sb.Append(rndStr[Random.Range(0, rndStr.Length)]);
            }

            sb.Append(' ');
        }

        TextFormatter.Text = sb.ToString();
    }
}
