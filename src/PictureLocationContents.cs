using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class PictureLocationContents : UIBehaviour {
	[SerializeField] private GridLayoutGroup grid;
	[SerializeField] private float padding = 25;

	protected override void OnRectTransformDimensionsChange() {
		base.OnRectTransformDimensionsChange();
		Fit();
	}

	/// <summary>
	/// Picks a row count that keeps cells near square: rowsY = ceil(sqrt(height*count/width)), then
	/// enough columns to hold count. Example: an 800x600 rect with 12 items gives sqrt(9) = 3 rows
	/// and 4 columns.
	/// </summary>
	internal void GuessGridCount(int count, out int rowsX, out int rowsY) {
		RectTransform rActual = (RectTransform) this.transform;
		rowsY = Mathf.CeilToInt( Mathf.Sqrt(rActual.rect.height*count/rActual.rect.width ));
		rowsX = Mathf.CeilToInt(count / (float) rowsY);
	}
	

	internal void Fit () {
		RectTransform rActual;
		int activeCount;

		rActual = (RectTransform)this.transform;

		// Where we keep the active amount of grid elements
		activeCount = 0;
		// Check each grid element
		for (int i = 0; i < grid.transform.childCount; i++) {
			// If it's active, increment our counter
			if (grid.transform.GetChild(i).gameObject.activeInHierarchy) activeCount++;
		}

		int x, y;
		GuessGridCount(activeCount, out x, out y);

		// Set our variables
		grid.constraintCount = x;
		// Fixing the column count makes the grid wrap after x cells, so the row count follows from
		// the number of children.
		grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		Debug.Log(x+"x"+y);

		
		
		// Math operations to set the correct cell size for all the Game Block items
		float cellSide = Mathf.Min(rActual.rect.height/y, rActual.rect.width/x);

		// The side is the smaller of the two fits so that x by y square cells fit both ways. For
		// 800x600 at 4x3, min(200, 200) = 200.
		grid.cellSize = new Vector2(cellSide, cellSide);
	}
}
