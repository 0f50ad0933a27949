using UnityEngine;

public class SpritePosition : MonoBehaviour 
{
	//После добавления спрайта на сцену и установки xy -в спрайт добавляется
	//обязательный скрипт с заполняемыми полями положения на сетке, угла наклона и т.д.
	public int CellX;
	public int CellY;
	public float Angle;
		
	public SpriteAlign Align; 
	/// <summary>
	/// 0.0 means Left or Top and 1.0 means Right or Bottom.
	/// </summary>
	public float AlignPerecent;	 
	//Пока ставим: Left, Top = 0.0;  Right, Bottom = 1.0f

	//Используется при добавлении нестандартного размера спрайта (на n клеток - напр, CellSizeX =2,
	//CellSizeY = 3 - добавляет сразу на две ячейки по ширине и на три ячейки - по высоте.)
	public int CellSizeX = 1;
	public int CellSizeY = 1;
}
