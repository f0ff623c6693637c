/*
 * Holds two sample methods: a sign-dependent add-or-multiply and a boolean to weather-word
 * mapping.
 */
namespace RenveLor.Core.Models
{
	public class SampleClass
	{
		//加算処理(a+b)(a＞0)
		//乗算処理(a*b)(a＜=0)
		public int SampleAdd(int a, int b)
		{
			return a > 0 ? a + b : a * b;
		}
		//true：rain false：sunny
		public string Samplestr(bool b)
		{
			return b ? "rain" : "sunny";
		}
	}
}
