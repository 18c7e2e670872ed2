/*
 * Shows a question with up to four answer buttons, Answer1 to Answer4, and reports the pick
 * through the AnswerDelegate given to init. A button appears only for a non-empty answer text.
 * Only the first click after setQuestion is reported, as right when its 1-based position equals
 * rightAnswer.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 选择题：二选一或四选一，按钮 Answer1 至 Answer4；选中第 rightAnswer 个为答对
    /// </summary>
    public class Choice : MonoBehaviour
    {
        AnswerDelegate onAnswer;
        QuestionData question;

        Transform button(int index)
        {
            return transform.Find("Answer" + (index + 1));
        }

        public void init(AnswerDelegate answer)
        {
            onAnswer = answer;
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                UIEventListener.Get(button(i).gameObject).onClick = delegate
                {
                    clkAnswer(index);
                };
            }
        }

        public void setQuestion(QuestionData q)
        {
            question = q;
            gameObject.SetActive(true);
            for (int i = 0; i < 4; i++)
            {
                // q.answer must have at least four entries; null or empty entries hide their
                // buttons.
                bool has = q.answer[i] != null && q.answer[i].Length > 0;
                button(i).gameObject.SetActive(has);
                button(i).Find("Label").GetComponent<UILabel>().text = has ? q.answer[i] : string.Empty;
            }
        }

        void clkAnswer(int index)
        {
            if (question == null)
                return;
            QuestionData q = question;
            // Clearing question before the callback makes later clicks return early, and lets the
            // callback set the next question.
            question = null;
            // Button index 1 is Answer2, so it counts as right when rightAnswer is 2.
            onAnswer(index + 1 == q.rightAnswer, q.answer[index]);
        }
    }
}
