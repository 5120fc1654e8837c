/*
 * Holds one quiz question built from a JSON object: its text, four answers, the number of the
 * correct answer, and usage counts. Text fields are unescaped, and ё is folded to е.
 */
using System;

public class QuestionVO {
	public string question;
	public string[] answers = new string[]
	{
		String.Empty,
		String.Empty,
		String.Empty,
		String.Empty
	}; 
	public int numTrueAnswer;
	public int countUse;
	public int countTrueAnswer;

	public QuestionVO (JSONObject json)
	{
		this.question = getJSONString (json, "vo");
		for (int i = 0; i < 4; i++) {
			answers[i] = getJSONString(json, "ot_"+(i+1));
		}
		this.numTrueAnswer = Utils.getJsonInt (json, "otv");
		this.countUse = Utils.getJsonInt (json, "kol");
		this.countTrueAnswer = Utils.getJsonInt (json, "pr");
	}

	public int getPercentFalseAnswer(){
		return 100 - getPercentTrueAnswer ();
	}

	public int getPercentTrueAnswer(){
		// The percent uses integer division and is truncated: 2 correct of 3 uses gives 200/3 =
		// 66. Zero uses gives 0, so getPercentFalseAnswer returns 100.
		return countUse == 0 ? 0 : 100 * countTrueAnswer / countUse;
	}

	private string getJSONString (JSONObject json, string aField) {
		string answer = Utils.getJSONString (json, aField);
		answer = answer.Replace ("\\n", "\n");
		answer = answer.Replace ("\\'", "'");
		answer = answer.Replace ("ё", "е");
		answer = answer.Replace ("Ё", "Е");
		return answer;
	}
}
