/*
 * Holds an error id and message, plus whether a dialog should be shown (true by default).
 */
using UnityEngine;

public class ErrorVO : Object {
	public int id;
	public string message;
	public bool showDialog;
	
	public ErrorVO(int id, string message,bool showDialog=true)
	{
		this.id = id;
		this.message = message;
		this.showDialog = showDialog;
	}
}
