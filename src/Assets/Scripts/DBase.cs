/*
 * Loads a per-language JSON question base and builds QuestionVO objects from it by 1-based number,
 * at random, or in order through Storage.questionIndex.
 */
using UnityEngine;

public class DBase
{
	public static DBase instance;
	
	private JSONObject json; 
	
	public DBase () {
		instance = this;
	}
	
	public void init (string shortLanguageName) {
		// Only the first two letters are used, so "English" loads base_En.
		var textAsset = Resources.Load ("base_" + shortLanguageName.Substring(0,2)) as TextAsset;
		try {
			json = new JSONObject (textAsset.text, -2, false, false);
		} catch (System.Exception e) {
			Debug.Log (e.ToString ());
		}
	}
	
	public QuestionVO createQuestionByNumber (int number) {
		return new QuestionVO (json[number-1]);
	}
	
	public QuestionVO createRandomQuestion () {
		// The upper bound of Range is exclusive, so the result runs from 1 to Count.
		return createQuestionByNumber (Random.Range (1, json.Count + 1));
	}
	
	/// <summary>
	/// The index is incremented first, so an index of 0 yields question 1.
	/// </summary>
	public QuestionVO createNextQuestion () {
		Storage.questionIndex ++;
		return createQuestionByNumber (Storage.questionIndex);
	}
	
	public bool hasNextQuestion () {
		return Storage.questionIndex < json.Count;
	}
}
