/*
 * Runs a single-player dots-and-boxes match on a 4 by 6 board of boxes against a computer
 * opponent. Update alternates between reading the human's drag, reported through
 * AIInputController's flags, and a computer move chosen from box side counts. Both paths place an
 * edge object in currentEdge and pass it to AddEdge, which maps its position to one or two box
 * indices, raises their side counts and fills any box that reaches four. The shared player flag
 * decides the colour and which score a filled box adds to. Turns switch after every move, even one
 * that closes a box, and the match ends at 13 boxes for either side or 12 each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AIGameController : MonoBehaviour {
	/// <summary>
	/// edgeFab lies horizontal and is turned 90 degrees for vertical sides; glowFab needs children
	/// named blueLight and redLight.
	/// </summary>
	public GameObject edgeFab, squareFab, glowFab;
	public GameObject iMan;
	public AIInputController iCon;
	/// <summary>
	/// Every placed edge, never removed; CanDraw scans it so no spot gets a second edge and no box
	/// counts a side twice.
	/// </summary>
	ArrayList edges = new ArrayList();
	/// <summary>
	/// Boxes in row order from the top, so index = column + row * width, as SpawnSquares adds them
	/// and AddEdge computes them.
	/// </summary>
	List<GameObject> squares = new List<GameObject>();
	/// <summary>
	/// Direction of the current preview edge, with ' ' meaning none; PlayerTurn rebuilds the
	/// preview only when it changes.
	/// </summary>
	private char lastDir = ' ';
	private Vector2 roundedFT, roundedCP;
	public bool playing;
	/// <summary>
	/// True on the human's turn; AddEdge and FillSquare read it to choose colour and score, so it
	/// must not flip until the move's edge is added.
	/// </summary>
	public bool player;
	int p1Score;
	int p2Score;
	Color p1Color;
	Color p2Color;
	GameObject glow;
	GameObject currentEdge;
	GameObject gridParent;
	/// <summary>
	/// GetRandSq's 0 to 23 range and AddEdge's position tables assume these sizes.
	/// </summary>
	int width = 4;
	int height = 6;
	public GameObject p1Turn, p1scr, p2scr, winText, gameOverPanel;
	public Text p1tTxt, p1sTxt, p2sTxt, wTxt;
	/// <summary>
	/// Read from the "diff" preference; any value other than 0, 1 or 2 uses the 5 percent rate.
	/// </summary>
	public int difficulty;
	/// <summary>
	/// False while the computer still owes a move; EndTurn clears it when handing over and AITurn
	/// sets it after moving.
	/// </summary>
	bool turn;

	public AdController ads;

	void Start () {
		difficulty = PlayerPrefs.GetInt("diff");
		playing = true;
		player = true;
		p1Score = 0;
		p2Score = 0;
		p1Color = new Color(0.36f, 0.64f, 1f, 1f);
		p2Color = new Color(1f, 0.20f, 0.20f, 1f);

		gameOverPanel.SetActive(false);
		p1tTxt = p1Turn.GetComponent<Text>();
		p1sTxt = p1scr.GetComponent<Text>();
		p2sTxt = p2scr.GetComponent<Text>();
		wTxt = winText.GetComponent<Text>();
		p1tTxt.text = "Your";
		p1sTxt.text = "0";
		p2sTxt.text = "0";
		
		iCon = iMan.GetComponent<AIInputController>();

		// Boxes are spawned hidden; FillSquare shows each one, coloured, once all four of its
		// sides are drawn.
		gridParent = new GameObject("Squares");
		SpawnSquares(gridParent);
        foreach (GameObject sqr in squares)
        {
            sqr.SetActive(false);
        }
	}

	void Update () {
		
		if (playing) {
			
			if (player) {
				PlayerTurn();
			} else {
				AITurn();
			}
		} else {
			gameOverPanel.SetActive(true);
		}
	}

	void AITurn() {
		if (!turn) {
			bool weakMove = false;
			bool gotIt = false;
			// A roll of 12.0 gives a weak move on Easy and Medium but a strong one on Hard and
			// Expert.
			float rand = Random.Range(0.00f, 100.00f);
			int escape = 0;
			//Easy <= 25, Medium <= 15, Hard <= 10, Expert <= 5
			if (difficulty == 0) {
				weakMove = rand <= 25.00f;
			} else if (difficulty == 1) {
				weakMove = rand <= 15.00f;
			} else if (difficulty == 2) {
				weakMove = rand <= 10.00f;
			} else {
				weakMove = rand <= 5.00f;
			}

			// With that chance, the computer plays a weak move: it draws on a box that already has 2
			// sides, which can leave that box open for the player.
			if (weakMove) {
				// Scans in index order, so the first two-sided box from the top-left is chosen.
				foreach (GameObject square in squares) {
					if (square.GetComponent<SquareController>().localEdges == 2) {
						AIDrawLine(square);
						gotIt = true;
						break;
					}
				}
				if (!gotIt) {
					// Picks repeat with replacement until a box with a free side turns up; one
					// exists while playing, since filling all 24 boxes gives someone 13 or both 12
					// and ends the game.
					GameObject square = GetRandSq();
					while (square.GetComponent<SquareController>().localEdges >= 4) {
						square = GetRandSq();
					}
					AIDrawLine(square);
					gotIt = true;
				}
				if (!gotIt) {
					print("NO");
				}
			} else {
				// Otherwise it completes any box with 3 sides. If there is none, it looks for a
				// box with at most 1 side, giving up after 24 random picks; if the last pick is
				// full, any box with a free side is taken.
				foreach (GameObject square in squares) {
					if (square.GetComponent<SquareController>().localEdges == 3) {
						AIDrawLine(square);
						gotIt = true;
						break;
					}
				}
				if (!gotIt) {
					GameObject square = GetRandSq();
					escape = 0;
					while (square.GetComponent<SquareController>().localEdges > 1 && escape < 24) {
						square = GetRandSq();
						escape++;
					}
					if (square.GetComponent<SquareController>().localEdges < 4) {
						AIDrawLine(square);
						gotIt = true;
					}
				}
				if (!gotIt) {
					GameObject square = GetRandSq();
					while (square.GetComponent<SquareController>().localEdges >= 4) {
						square = GetRandSq();
					}
					AIDrawLine(square);
					gotIt = true;
				}
				if (!gotIt) {
					print("NO");
				}
			}
			
			

			
		} 

		// Hands the next turn to the player and clears any touch made during the computer's move.
		EndTurn();
		turn = true;
	}

	/// <summary>
	/// Tries the box's four sides, each half a unit from its centre, in random order and draws the
	/// first free one; for the box at (-1.5, 2.5) the left side is (-2, 2.5) and the upper side
	/// (-1.5, 3).
	/// </summary>
	void AIDrawLine(GameObject sq) {
		float sqX = sq.transform.position.x;
		float sqY = sq.transform.position.y;
		float x;
		float y;
		int i = 0;
		bool searching = true;
		char dir = ' ';
		int[] arr = {0,1,2,3};
		List<int> listRand = RandomizeList(arr);
		while (searching) {
			//left
			if (listRand[i] == 0) {
				x = sqX - 0.5f;
				y = sqY;
				dir = 'l';
			} 
			//right
			else if (listRand[i] == 1) {
				x = sqX + 0.5f;
				y = sqY;
				dir = 'r';
			}
			//up
			else if (listRand[i] == 2) {
				x = sqX;
				y = sqY + 0.5f;
				dir = 'u';
			} 
			//down
			else {
				x = sqX;
				y = sqY - 0.5f;
				dir = 'd';
			}

			if (CanDraw(x, y)) {
				GameObject theLine = Instantiate(edgeFab, new Vector3(x, y, 0f), Quaternion.identity);
				theLine.GetComponent<SpriteRenderer>().color = p2Color;
				// Left and right sides are vertical, so the horizontal prefab is turned.
				if (dir == 'l' || dir == 'r') {
					theLine.transform.Rotate(new Vector3(0, 0, 90));
				}
				currentEdge = theLine;
				// AddEdge recolours by the player flag, which is false on the computer's turn, so
				// the colour stays p2Color.
				AddEdge();
				searching = false;
			} else if (i == listRand.Count - 1) {
				print("didn't draw line");
				searching = false;
			} 

			i++;
			
		}
	}

	void PlayerTurn() {
		
		if (iCon.touched && !iCon.released) {
				// Touches snap to the nearest dot; a touch at (0.4, -1.6) starts from dot (0, -2).
				roundedFT = new Vector2(Mathf.Round(iCon.firstTouch.x), Mathf.Round(iCon.firstTouch.y));
				roundedCP = new Vector2(Mathf.Round(iCon.currentLocation.x), Mathf.Round(iCon.currentLocation.y));
				// A touch whose nearest dot lies outside the 5 by 7 dot grid is ignored.
				if (InGrid(roundedFT)) {
					ShowGlow();
					float x = 0f;
					float y = 0f;
					// Direction comes from the snapped start and the raw finger position, so a
					// short drag away from a dot already shows a direction.
					char dir = iCon.currentLocation.Equals(iCon.firstTouch) ? ' ' : FindDir(roundedFT, iCon.currentLocation);
					// The preview edge is rebuilt only when the drag direction changes, not on
					// every frame. Until the finger moves there is no direction. If that spot is
					// taken, currentEdge stays null and release does nothing.
					if (lastDir != dir) {
						Destroy(currentEdge);
						currentEdge = null;
						switch (dir) {
							// Up and down sides are vertical, so the prefab is turned 90 degrees.
							case 'u':
								x = roundedFT.x;
								y = roundedFT.y + 0.5f;
								if (CanDraw(x,y)) {
									currentEdge = Instantiate(edgeFab, new Vector3(x, y, 0f), Quaternion.identity);
									currentEdge.transform.Rotate(new Vector3(0, 0, 90));
								}
								break;

							case 'r':
								x = roundedFT.x + 0.5f;
								y = roundedFT.y;
								if (CanDraw(x,y)) {
									currentEdge = Instantiate(edgeFab, new Vector3(x, y, 0f), Quaternion.identity);
								}
								break;

							case 'd':
								x = roundedFT.x;
								y = roundedFT.y - 0.5f;
								if (CanDraw(x,y)) {
									currentEdge = Instantiate(edgeFab, new Vector3(x, y, 0f), Quaternion.identity);
									currentEdge.transform.Rotate(new Vector3(0, 0, 90));
								}
									
								break;

							case 'l':
								x = roundedFT.x - 0.5f;
								y = roundedFT.y;
								if (CanDraw(x,y)) {
									currentEdge = Instantiate(edgeFab, new Vector3(x, y, 0f), Quaternion.identity);
								}
								break;
						} 
					
					}
					lastDir = dir;
				}
		} else if (iCon.released) {
			Destroy(glow);
			glow = null;
			lastDir = ' ';
			if (currentEdge != null) {
				// AddEdge runs before EndTurn because it reads player to colour and score the
				// move.
				AddEdge();
				EndTurn();
			}
		}
	}

	/// <summary>
	/// Touch flags are cleared on every hand-over so a stale release is not read as the next move.
	/// </summary>
	void EndTurn() {
		player = !player;
		if (player) {
			p1tTxt.text = "Your";
		} else {
			p1tTxt.text = "Enemy";
			turn = false;
		}
		iCon.touched = false;
		iCon.released = false;
	}

	bool InGrid(Vector2 point) {
		return (point.x >= -2 && point.x <= 2 && point.y >= -3 && point.y <= 3);
	}

	/// <summary>
	/// The angle is of the vector from the finger back to the start, so a downward drag gives about
	/// 0 degrees; dragging from (0, 0) to (-1, 0.2) gives (1, -0.2), about 101 degrees, so 'l'.
	/// </summary>
	char FindDir(Vector2 ft, Vector2 cp) {
			float degree = FindDegree(ft.x - cp.x, ft.y - cp.y);
			if (degree >= 315 || degree <= 45) {
				return 'd';
			} else if (degree > 45 && degree < 135) {
				return 'l';
			} else if (degree >= 135 && degree <= 225) {
				return 'u';
			} else {
				return 'r';
			}
	}

	float FindDegree(float x, float y)
	{
		// Atan2 with x first measures clockwise from the +y axis; (1, 0) gives 90 and (-1, 0)
		// gives -90, wrapped to 270.
		float value = (float)((System.Math.Atan2(x, y) / System.Math.PI) * 180f);
		if (value < 0) value += 360f;

		return value;
	}

	void ShowGlow() {
		if (glow == null) {
			glow = Instantiate(glowFab, new Vector3(roundedFT.x, roundedFT.y, 0f), Quaternion.identity);
			if (player) {
				glow.transform.Find("blueLight").gameObject.SetActive(true);
				glow.transform.Find("redLight").gameObject.SetActive(false);
			} else {
				glow.transform.Find("blueLight").gameObject.SetActive(false);
				glow.transform.Find("redLight").gameObject.SetActive(true);
			}
		}
	}

	void SpawnSquares(GameObject parent) {
		// Starting at 3.5 and stepping down first puts the top row at y 2.5 and the bottom at
		// -2.5; columns sit at x -1.5 to 1.5, so box centres are on halves and dots on whole
		// numbers.
		float tempY = height / 2f + .5f;
		for (int i = 0; i < height; i++) {
			tempY -= 1;
			for (int j = 0; j < width; j ++) {
				GameObject quad = Instantiate(squareFab, new Vector3(j - 1.5f, tempY, 0), Quaternion.identity);
				quad.transform.parent = parent.transform;
				squares.Add(quad);
			}
		}
	}

	bool CanDraw(float x, float y) {
		// Exact float equality matches here because every edge position is a whole number or a
		// half.
		bool inG = (x >= -2 && x <= 2 && y >= -3 && y <= 3);
		bool taken = false;
		foreach (GameObject obj in edges) {
			 if (obj.transform.position.x == x) {
				 if (obj.transform.position.y == y) {
					 taken = true;
				 }
			 }
		}
		return inG && !taken;
	}

	/// <summary>
	/// Records the edge, clears the preview state, then finds the boxes either side. An edge with a
	/// whole x is vertical: at (-1, 0.5) it gives row 2, column 1, so box 9 to its right and box 8
	/// to its left; the border at x 2 maps to column 3, so only the box on its left counts.
	/// </summary>
	void AddEdge() {
		if (player) {
			currentEdge.GetComponent<SpriteRenderer>().color = p1Color;
		} else {
			currentEdge.GetComponent<SpriteRenderer>().color = p2Color;
		}
		edges.Add(currentEdge);
		Vector2 edgePosition = new Vector2(currentEdge.transform.position.x, currentEdge.transform.position.y);
		currentEdge = null;
		lastDir = ' ';
		//logic part
		int x = 0;
		int y = 0;
		int fSquare = -1;
		int sSquare = -1;
		GameObject sq1 = null;
		GameObject sq2 = null;
		//if vertical
		if (Mathf.Floor(edgePosition.x) == edgePosition.x) {
			//find y
			if (edgePosition.y == 2.5f) {
				y = 0;
			} else if (edgePosition.y == 1.5f) {
				y = 1;
			} else if (edgePosition.y == 0.5f) {
				y = 2;
			} else if (edgePosition.y == -0.5f) {
				y = 3;
			} else if (edgePosition.y == -1.5f) {
				y = 4;
			} else if (edgePosition.y == -2.5f) {
				y = 5;
			}

			//find x
			if (edgePosition.x == -2) {
				x = 0;
			} else if (edgePosition.x == -1) {
				x = 1;
			} else if (edgePosition.x == 0) {
				x = 2;
			} else if (edgePosition.x == 1) {
				x = 3;
			} else if (edgePosition.x == 2) {
				x = 3;
			}

			fSquare = x + y * width;
			if (edgePosition.x > -2 && edgePosition.x < 2) {
				sSquare = fSquare - 1;
			} 
		}
		//else horizontal
		else {
			// A horizontal edge at (0.5, 2) gives column 2 and row 0, so box 2 above it and box 6
			// below; edges at y 3 or -3 touch only one box.
			x = 0;
			y = 0;
			//find x value
			if (edgePosition.x == -1.5f) {
				x = 0;
			} else if (edgePosition.x == -0.5f) {
				x = 1;
			} else if (edgePosition.x == 0.5f) {
				x = 2;
			} else if (edgePosition.x == 1.5f) {
				x = 3;
			}

			//find y
			if (edgePosition.y == 3f) {
				y = 0;
			} else if (edgePosition.y == 2f) {
				y = 0;
			} else if (edgePosition.y == 1f) {
				y = 1;
			} else if (edgePosition.y == 0f) {
				y = 2;
			} else if (edgePosition.y == -1f) {
				y = 3;
			} else if (edgePosition.y == -2f) {
				y = 4;
			} else if (edgePosition.y == -3f) {
				y = 5;
			}

			fSquare = x + y * width;
			if (edgePosition.y < 3f && edgePosition.y > -3f) {
				sSquare = x + (y + 1) * width;
			}

			
		}
		// One edge can close two boxes at once, each scored for the side making the move.
		if (fSquare != -1) {
			sq1 = squares[fSquare];
			sq1.GetComponent<SquareController>().localEdges++;
			if (sq1.GetComponent<SquareController>().localEdges == 4) {
				FillSquare(sq1);
			}
		} 
		if (sSquare != -1) {
			sq2 = squares[sSquare];
			sq2.GetComponent<SquareController>().localEdges++;
			if (sq2.GetComponent<SquareController>().localEdges == 4) {
				FillSquare(sq2);
			}
		}



		
	}

	GameObject GetRandSq() {
		// Flooring a value below 23.99 gives indexes 0 to 23, one per box.
		int randIndex = Mathf.FloorToInt(Random.Range(0.00f, 23.99f));
		print("picked square " + randIndex);
		return squares[randIndex];
	}

	void FillSquare(GameObject square) {
		if (player) {
			square.GetComponent<SpriteRenderer>().color = p1Color;
			p1Score += 1;
			p1sTxt.text = p1Score.ToString();
		} else {
			square.GetComponent<SpriteRenderer>().color = p2Color;
			p2Score += 1;
			p2sTxt.text = p2Score.ToString();
		}
		square.SetActive(true);
		// 13 of 24 boxes is a majority and 12 each means the board is full; checking playing stops
		// a second closed box from repeating GameOver.
		if (playing && (p1Score >= 13 || p2Score >= 13 || (p1Score == 12 && p2Score == 12))) {
			GameOver();
		}
	}

	void GameOver() {
		playing = false;
		if (p1Score > p2Score) {
			wTxt.text = "You Win!";
		} else if (p2Score > p1Score) {
			wTxt.text = "You Lose :(";
		} else {
			wTxt.text = "You Tied";
		}
		ads.ShowAd();
	}

	/// <summary>
	/// Builds a random order by drawing the remaining items one at a time; {0,1,2,3} might come
	/// back as {2,0,3,1}.
	/// </summary>
	public List<int> RandomizeList(int[] numbers) {
        List<int> randomized = new List<int>();
        List<int> forLater = new List<int>(numbers);
        System.Random rand = new System.Random();
        while (forLater.Count > 0) {
            int randIndex = rand.Next(forLater.Count);
            randomized.Add(forLater[randIndex]);
            forLater.RemoveAt(randIndex);
        }
        return randomized;
    }

	public void LoadMenu() {
		SceneManager.LoadScene("Menu");
	}

	public void Reload() {
		// Reloading the AI scene restarts the match with fresh state from Start.
		SceneManager.LoadScene("AI");
	}
	



}
