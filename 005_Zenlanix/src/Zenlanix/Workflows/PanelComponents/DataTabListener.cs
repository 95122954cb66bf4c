/*
 * Lets the arrow keys move the single selected data tile within a grid of tiles: left and right
 * step by one, up and down by six. Move finds the first activated tile and checks the target. It
 * then turns the current tile's Toggle off, turns the target's on, and fires both change events.
 */
using System.Collections.Generic;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows.PanelComponents
{
	public class DataTabListener : MonoBehaviour
	{
		[SerializeField]
		private DataTileOptionsController dataTileOptionsController;
		
		private void LateUpdate()
		{
			// Keys are read only while this panel is visible in the hierarchy.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			
			if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				Move(1);
			}

			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				Move(-1);
			}

			if (Input.GetKeyDown(KeyCode.UpArrow))
			{
				Move(-6);
			}

			if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				Move(6);
			}
		}

		private void Move(int move)
		{
			List<DataTileComponent> dataTileComponents = dataTileOptionsController.GetTiles();

			for (int i = 0; i < dataTileComponents.Count; i++)
			{
				if (dataTileComponents[i].Activated)
				{
					int moveIndex = i + move;
					// A target outside the list, such as moving up from the first row, leaves the
					// selection as it is.
					if (moveIndex < 0) return;
					if (moveIndex > dataTileComponents.Count - 1) return;

					// A hidden target blocks a sideways move, while a vertical move skips one more
					// row; e.g. moving down from 2 past a hidden 8 lands on 14, which is checked
					// again against the list bounds.
					if (!dataTileComponents[moveIndex].gameObject.activeInHierarchy)
					{
						if (Mathf.Abs(move) > 2)
						{
							moveIndex += move;
						}
						else
						{
							return;
						}
					}
					if (moveIndex < 0) return;
					if (moveIndex > dataTileComponents.Count - 1) return;

					dataTileComponents[i].GetComponent<Toggle>().isOn = false;
					dataTileComponents[i].GetComponent<Toggle>().onValueChanged.Invoke(false);
					dataTileComponents[moveIndex].GetComponent<Toggle>().isOn = true;
					dataTileComponents[moveIndex].GetComponent<Toggle>().onValueChanged.Invoke(true);

					return;
				}
			}
		}
	}
}
