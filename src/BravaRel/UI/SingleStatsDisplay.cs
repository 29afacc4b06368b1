using UnityEngine;
using Holoville.HOTween;

namespace BravaRel.UI
{
	/// <summary>
	/// One stat line of the score screen: its font counts up from 0 to the value, and the best marker shows
	/// at the end of the count when the value is a new record.
	/// </summary>
	public class SingleStatsDisplay : MonoBehaviour
	{
		public exSpriteFont fntValue;
		public GameObject goBest;
		
		[HideInInspector]
		public float fValueForTween = 0;
		
		private bool _bIsInteger;
		private bool _bIsBest;
		
		public void DisplayValue(int pValue, float pDelay, float pDuration, bool pIsBest)
		{
			_bIsInteger = true;
			StartCount(pValue, pDelay, pDuration, pIsBest);
		}
		
		public void DisplayValue(float pValue, float pDelay, float pDuration, bool pIsBest)
		{
			_bIsInteger = false;
			StartCount(pValue, pDelay, pDuration, pIsBest);
		}
		
		void StartCount(float pValue, float pDelay, float pDuration, bool pIsBest)
		{
			_bIsBest = pIsBest;
			fValueForTween = 0;
			UpdateText(null);
			
			goBest.SetActiveRecursively(false);
			
			HOTween.Kill(this);
			HOTween.To(this, pDuration, new TweenParms()
				.Prop("fValueForTween", pValue)
				.Delay(pDelay)
				.OnUpdate(UpdateText)
				.OnComplete(EndCount));
		}
		
		void UpdateText(TweenEvent pParams)
		{
			if (_bIsInteger)
				fntValue.text = Mathf.RoundToInt(fValueForTween).ToString();
			else
				fntValue.text = fValueForTween.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
		}
		
		void EndCount()
		{
			UpdateText(null);
			
			goBest.SetActiveRecursively(_bIsBest);
		}
	}
}
