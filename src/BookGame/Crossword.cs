/*
 * Word puzzle: setQuestion mixes the characters of the first answer with random filler characters
 * from DataManager and deals them, shuffled, onto twelve buttons Words/Word0 to Words/Word11. Each
 * click appends that button's character to typed, hides the button and redraws the answer line.
 * When typed reaches the answer's length, the result goes once to the AnswerDelegate. rightWord
 * also marks whether a question is open: null means clicks are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 文字竞猜：答案（第一个答案）的字与随机字混在 12 个字格 Word0 至 Word11 中，
    /// 依次点字填入答案格，填满后与答案比较
    /// </summary>
    public class Crossword : MonoBehaviour
    {
        const int wordCount = 12;
        AnswerDelegate onAnswer;
        string rightWord;
        string typed;
        char[] words = new char[wordCount];

        public void init(GameObject owner, AnswerDelegate answer)
        {
            onAnswer = answer;
            for (int i = 0; i < wordCount; i++)
            {
                int index = i;
                UIEventListener.Get(transform.Find("Words/Word" + i).gameObject).onClick = delegate
                {
                    clkWord(index);
                };
            }
        }

        public void setQuestion(QuestionData q)
        {
            gameObject.SetActive(true);
            // A null first answer becomes empty; then typed is already as long as the answer, so
            // no click is accepted and nothing is reported.
            rightWord = q.answer[0] ?? string.Empty;
            typed = string.Empty;
            List<char> list = new List<char>(rightWord.ToCharArray());
            // Filler is added until there are twelve characters, so answers of up to twelve
            // characters fit on the buttons.
            while (list.Count < wordCount)
                list.Add(DataManager.instance.getRandomWord());
            for (int i = 0; i < wordCount; i++)
            {
                // Picks without replacement: each chosen character is removed, so the twelve
                // buttons get a random order of the list.
                int r = Random.Range(0, list.Count);
                words[i] = list[r];
                list.RemoveAt(r);
                Transform cell = transform.Find("Words/Word" + i);
                cell.gameObject.SetActive(true);
                cell.GetComponent<UILabel>().text = words[i].ToString();
            }
            showTyped();
        }

        void showTyped()
        {
            // Blanks show the characters still missing; with a 4-character answer and typed "ab"
            // the line reads "ab__".
            transform.Find("Answer").GetComponent<UILabel>().text = typed.PadRight(rightWord.Length, '_');
        }

        void clkWord(int index)
        {
            if (rightWord == null || typed.Length >= rightWord.Length)
                return;
            typed += words[index];
            // Hiding the used button keeps one character from being typed twice.
            transform.Find("Words/Word" + index).gameObject.SetActive(false);
            showTyped();
            if (typed.Length == rightWord.Length)
            {
                string right = rightWord;
                // rightWord is nulled before the callback, so extra clicks stop at the first check
                // in clkWord.
                rightWord = null;
                onAnswer(typed == right, typed);
            }
        }
    }
}
