/*
 * Shows a signed number on this object's UILabel with a scale animation. A positive value gets a
 * leading "+" and a cyan-tinted gradient; zero or a negative value shows as is with a magenta
 * tint, so 5 gives "+5" and -3 gives "-3".
 */
using UnityEngine;
using System.Collections;

namespace BookGame
{
	public class NumberFX : MonoBehaviour 
	{
		public void setNumber(int num)
		{
			UILabel label = GetComponent<UILabel>();
			if(num>0)
			{
				label.text = "+"+num.ToString();
				label.gradientBottom = new Color(0.2f,1,1);
			}
			else
			{
				label.text = num.ToString();
				label.gradientBottom = new Color(1,0.2f,1);
			}
			// The label grows to 3 in 0.1 s, then a second tween shrinks it back to 1 after a 0.1
			// s delay.
			iTween.ScaleTo(gameObject,new Vector3(3,3,3),0.1f);
			Hashtable param = new Hashtable();
			param.Add("scale",Vector3.one);
			param.Add("delay",0.1f);
			
			iTween.ScaleTo(gameObject,param);
		}
		public void setNumber(int num,Vector3 from)
		{
			UILabel label = GetComponent<UILabel>();
			if(num>0)
			{
				label.text = "+"+num.ToString();
				label.gradientBottom = new Color(0.2f,1,1);
			}
			else
			{
				label.text = num.ToString();
				label.gradientBottom = new Color(1,0.2f,1);
			}
			// A TweenPosition component must be on the same object; it is set to move from the
			// given point to the local origin.
			TweenPosition tp = GetComponent<TweenPosition>();
			tp.from = from;
			tp.to = Vector3.zero;

			Hashtable param = new Hashtable();
			param.Add("scale",new Vector3(5,5,5));
			param.Add("time",0.5f);
			param.Add("easetype",iTween.EaseType.easeOutCubic);
			// The scale pulses between its current size and 5, with each half taking 0.5 s.
			param.Add("looptype","pingPong");
			iTween.ScaleTo(gameObject,param);
		}
	}	
}
