/*
 * Runs a line-matching question with three or four pairs. setQuestion splits each answer string on
 * ">>" into a left text and a right text, and shuffles the left and right columns separately. It
 * records in answer which right slot holds the partner of each left slot. clkCell turns taps into
 * links: tap a left slot, then a right slot, and it draws a LineRenderer and stores match[left] =
 * right, dropping any older link on either end. Once every shown left slot is linked, answerover
 * compares match with answer and reports the result through the delegate given to init.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

namespace BookGame
{
	public class LineMatch : MonoBehaviour
	{
		public UILabel [] leftCell;
		public UILabel [] rightCell;
		public LineRenderer [] line;
		public Transform [] rightPoint;
		public GameObject [] leftSelect;
		public GameObject [] leftMatch;
		public GameObject [] rightMatch;
		public GameObject goGuide;
		public GameObject center;

		//选中的左边对象的下标,-1为未选中
		int selIndex = -1;
		//当前匹配的结果，selIndex对应rightPoint中的下标
		Dictionary<int,int> match = new Dictionary<int, int>();
		/// <summary>
		/// Maps each left slot index to the right slot that shows its partner; it is rebuilt for
		/// each question.
		/// </summary>
		Dictionary<int,int> answer = new Dictionary<int, int>();
		/// <summary>
		/// Stays true until the first link is made or the lineGuide PlayerPrefs key already exists.
		/// </summary>
		bool lineGuide = true;

		/// <summary>
		/// True for a four-pair question, false for three pairs; it sets how many rows are shown
		/// and how many links finish the question.
		/// </summary>
		bool has4 = true;
		/// <summary>
		/// init must be called before a question is finished, since answerover and findNextAnswer
		/// invoke this delegate directly.
		/// </summary>
		AnswerDelegate onAnswer;
		
		public void init(AnswerDelegate answer)
		{
			onAnswer = answer;
		}
		
		void Start ()
		{
			foreach(UILabel label in leftCell)
			{
				// Left and right cells share one handler, and clkCell tells them apart by
				// GameObject name.
				UIEventListener.Get(label.gameObject).onClick = clkCell;
			}
			foreach(UILabel label in rightCell)
			{
				UIEventListener.Get(label.gameObject).onClick = clkCell;
			}
		}

		public void setQuestion(QuestionData question)
		{
			gameObject.SetActive(true);
			
			selIndex = -1;
			
			// question.answer needs at least four entries; a null or empty fourth string makes a
			// three-pair question.
			if(question.answer[3]!=null)
			{
				has4 = question.answer[3].Length>0;
			}
			else
			{
				has4 = false;
			}
			
			leftCell[3].gameObject.SetActive(has4);
			rightCell[3].gameObject.SetActive(has4);

			// Two independent shuffles. For example, leftrnd {2,0,1} and rightrnd {1,2,0} give
			// answer[0]=1, answer[1]=2 and answer[2]=0, since pair 2 sits in right slot 1, pair 0
			// in slot 2 and pair 1 in slot 0.
			int [] leftrnd = rndAnswer(has4);
			int [] rightrnd = rndAnswer(has4);
			
			answer.Clear();
			for(int i=0;i<leftrnd.Length;i++)
			{
				for(int j=0;j<rightrnd.Length;j++)
				{
					if(leftrnd[i]==rightrnd[j])
					{
						answer[i] = j;
						break;
					}
				}
			}
			
			if(has4)
			{
				// Each string must hold text on both sides of ">>", as in "A>>B", which gives left
				// "A" and right "B"; otherwise index [1] is out of range.
				string [][] strItems = new string[][] { 
					question.answer[0].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries),
					question.answer[1].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries),
					question.answer[2].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries),
					question.answer[3].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries)		
				};
				leftCell[0].text = strItems[leftrnd[0]][0];
				leftCell[1].text = strItems[leftrnd[1]][0];
				leftCell[2].text = strItems[leftrnd[2]][0];
				leftCell[3].text = strItems[leftrnd[3]][0];
				
				rightCell[0].text = strItems[rightrnd[0]][1];
				rightCell[1].text = strItems[rightrnd[1]][1];
				rightCell[2].text = strItems[rightrnd[2]][1];
				rightCell[3].text = strItems[rightrnd[3]][1];
			}
			else
			{
				string [][] strItems = new string[][] { 
					question.answer[0].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries),
					question.answer[1].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries),
					question.answer[2].Split(new string[]{">>"},StringSplitOptions.RemoveEmptyEntries)
				};
				leftCell[0].text = strItems[leftrnd[0]][0];
				leftCell[1].text = strItems[leftrnd[1]][0];
				leftCell[2].text = strItems[leftrnd[2]][0];
				
				rightCell[0].text = strItems[rightrnd[0]][1];
				rightCell[1].text = strItems[rightrnd[1]][1];
				rightCell[2].text = strItems[rightrnd[2]][1];
			}

			// Clears lines, highlights and links left from the previous question.
			foreach(LineRenderer lr in line)
			{
				lr.enabled = false;
			}
			foreach(GameObject go in leftSelect)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in leftMatch)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in rightMatch)
			{
				go.SetActive(false);
			}
			match.Clear();

			selIndex = -1;
			
			// Once the key has been saved, the guide stays hidden for every later question.
			if (PlayerPrefs.HasKey("lineGuide"))
			{
				lineGuide = false;
			}
			if (goGuide != null)
			{
				goGuide.SetActive(lineGuide);
			}
		}

		/// <summary>
		/// Builds the shuffle only by swapping entries, so every index from 0 to 2 or 3 appears
		/// exactly once.
		/// </summary>
		int [] rndAnswer(bool has4)
		{
			if(has4)
			{
				int [] rnd = new int[]{0,1,2,3};
				for(int i=0;i<4;i++)
				{
					int ia = UnityEngine.Random.Range(0,4);
					if(ia!=i)
					{
						int temp = rnd[ia];
						rnd[ia] = rnd[i];
						rnd[i] = temp;
					}
				}
				return rnd;
			}
			else
			{
				int [] rnd = new int[]{0,1,2};
				for(int i=0;i<3;i++)
				{
					int ia = UnityEngine.Random.Range(0,3);
					if(ia!=i)
					{
						int temp = rnd[ia];
						rnd[ia] = rnd[i];
						rnd[i] = temp;
					}
				}
				return rnd;
			}
		}
		
		void clkCell(GameObject go)
		{
			// The name encodes side and slot: "L2" is left slot 2, and a name not starting with L,
			// such as "R0", is right slot 0. The second character must be a digit.
			int selected = Int32.Parse(go.name.Substring(1,1));
			bool isLeft = go.name.Substring(0,1)=="L";
			if(selIndex==-1)
			{
				if(isLeft)
				{
					selIndex = selected;
					leftSelect[selIndex].SetActive(true);
					// Selecting a linked left slot removes its link so it can be re-linked. The
					// break after Remove matters, because changing a Dictionary during foreach
					// breaks the enumerator.
					foreach(KeyValuePair<int,int> item in match)
					{
						if(item.Key==selIndex)
						{
							leftMatch[item.Key].SetActive(false);
							rightMatch[item.Value].SetActive(false);
							line[item.Key].enabled = false;
							match.Remove(item.Key);
							break;
						}
					}
					if(lineGuide && goGuide != null)
					{
						// This only moves the guide aside; it stays active until the first link is
						// made.
						goGuide.transform.localPosition = new Vector3(500,0,0);//*+选中某一项后，隐藏动画，动画仅起引导作用
					}
				}
				else
				{
					//*如果点击的是右侧的对象，判断是否有连线，有则取消

					foreach(KeyValuePair<int,int> item in match)
					{
						// Tapping a linked right slot with nothing selected removes that link.
						if(item.Value==selected)
						{
							leftMatch[item.Key].SetActive(false);
							rightMatch[item.Value].SetActive(false);
							line[item.Key].enabled = false;
							match.Remove(item.Key);
							break;
						}
					}
				}
			}
			else
			{
				if(isLeft)
				{
					// The old slot's highlight is cleared only when it has no link; the newly
					// chosen slot keeps any link it has until a right tap overwrites it.
					if(!match.ContainsKey(selIndex))
					{
						leftSelect[selIndex].SetActive(false);
					}
					selIndex = selected;
					leftSelect[selIndex].SetActive(true);
					return;
				}
				// A right slot takes only one link, so a link from another left slot that ends
				// here is dropped first; the markers are rebuilt below.
				foreach(KeyValuePair<int,int> item in match)
				{
					if(item.Value==selected)
					{
						line[item.Key].enabled = false;
						match.Remove(item.Key);
						break;
					}
				}

				LineRenderer lr = line[selIndex];
				lr.enabled = true;
				// Position 1 is the right point relative to the line's own local position, so the
				// line ends on the chosen right slot.
				lr.SetPosition(1,rightPoint[selected].localPosition - lr.transform.localPosition);
				// Overwriting replaces any earlier link from this left slot and reuses its line.
				match[selIndex] = selected;
				
				if(lineGuide && goGuide != null)
				{
					goGuide.SetActive(false);
					lineGuide = false;
					// Saving the key keeps the guide hidden on later questions and after a
					// restart.
					PlayerPrefs.SetInt("lineGuide",0x01);
					PlayerPrefs.Save();
				}
				//*取消左侧项的高亮，判断是否答完所有题了
				//*清搂隐藏各对象
				selIndex = -1;
				// The markers are rebuilt from match so they show only current links.
				foreach(GameObject sel in leftSelect)
				{
					sel.SetActive(false);
				}
				foreach(GameObject sel in leftMatch)
				{
					sel.SetActive(false);
				}
				foreach(int idx in match.Keys)
				{
					leftMatch[idx].SetActive(true);
				}
				foreach(GameObject sel in rightMatch)
				{
					sel.SetActive(false);
				}
				foreach(int idx in match.Values)
				{
					rightMatch[idx].SetActive(true);
				}
			}

			// Because right slots are unique in match, a full count means a complete one-to-one
			// pairing.
			if(has4 && match.Count==4)
			{
				answerover();
			}
			else if(!has4 && match.Count==3)
			{
				answerover();
			}
		}

		void answerover()
		{
			bool right = true;
			// Every link must agree with answer for the result to be right.
			foreach(KeyValuePair<int,int> item in match)
			{
				if(answer[item.Key]!=item.Value)
				{
					right = false;
				}
			}
			if(right)
			{
				onAnswer(true,string.Empty);
			}
			else
			{
				onAnswer(false,string.Empty);
			}
		}

		public void findNextAnswer(ItemCell item, UISprite flyIcon)
		{
			// The item's collider stays off during the 0.5 s flight so it cannot be tapped again.
			item._collider.enabled = false;
			flyIcon.spriteName = item._icon.spriteName;
			flyIcon.transform.position = item._icon.transform.position;
			flyIcon.gameObject.SetActive(true);
			// The flag true makes the tween target the center's world position.
			TweenPosition tp = TweenPosition.Begin(flyIcon.gameObject,0.5f,center.transform.position,true);
			tp.method = UITweener.Method.EaseOut;
			// The flag true registers this callback once. On finish it shows all markers, draws
			// the correct pairing from answer rather than the player's links, reports a right
			// answer and restores the item.
			EventDelegate.Add(tp.onFinished,()=>{
				foreach(GameObject go in leftMatch)
				{
					go.SetActive(true);
				}
				foreach(GameObject go in rightMatch)
				{
					go.SetActive(true);
				}
				foreach(KeyValuePair<int,int> kv in answer)
				{
					LineRenderer lr = line[kv.Key];
					lr.enabled = true;
					lr.SetPosition(1,rightPoint[kv.Value].localPosition - lr.transform.localPosition);
				}
				
				onAnswer(true,string.Empty);

				flyIcon.gameObject.SetActive(false);
				item._collider.enabled = true;
			},true);
		}
	}	
}
