/*
 * Runs a word-search board on a staggered hexagonal grid of nodes. CreateField lays out the
 * columns, and CreateWordOnField carves random straight paths of 2 to 5 cells and fills them with
 * words and hints from HintMangaer. The player drags over nodes: AddSelectNode only ever grows a
 * straight line, and when touches end, FixedUpdate calls OnInputUp to check the spelled text
 * against the shown hint's answer. Correct words collect in m_RemoveNodes. When every hint is
 * solved or the countdown fires, GetRightAnswer hides them. FixedUpdate then steps Status through
 * Hiding, Moving and Refreshing, each time waiting for m_CountOperatingNode to reach zero before
 * new nodes drop in and fresh words are generated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FieldManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake so nodes and other managers can reach the active field; a later Awake replaces
	/// it.
	/// </summary>
	public static FieldManager Instance { get; private set; }
	/// <summary>
	/// Drives the state machine in FixedUpdate: Selecting while a drag is in progress, then Hiding,
	/// Moving and Refreshing after solved words are cleared, and back to Normal.
	/// </summary>
	public FieldStatus Status { get; private set; }

	// === CONSTANTS ===
	public const int NODE_DISTANCE = 80;

	// === CONFIGS ===
	[SerializeField]
	private UILabel m_AnswerLabel;
	[SerializeField]
	private UILabel m_HintLabel;
	[SerializeField]
	private UILabel m_TimeLabel;
	[SerializeField]
	private UIProgressBar m_TimeBar;
	[SerializeField]
	private UILabel m_ChainLabel;

	/// <summary>
	/// Node count per column: even columns hold size-1 nodes and odd columns hold size, so adjacent
	/// columns always differ by one and interlock.
	/// </summary>
	private int[] FIELD_DIMENSION;
	/// <summary>
	/// Local y of row 0 in each column; odd columns start 40 (half a NODE_DISTANCE) higher, rows go
	/// downward, and each node of a shorter column sits between two rows of its taller neighbours.
	/// </summary>
	private int[] TOP_COLUMN_POSITION;

	// === VARIABLES ===
	private int m_CountOperatingNode;
	/// <summary>
	/// Index into the parallel lists m_ActiveHints and m_ActiveAnswers; the hint at this index is
	/// shown and its answer is the only one CheckAnswer accepts.
	/// </summary>
	private int m_CurrentHint;
	/// <summary>
	/// Consecutive correct words, each starting on the last cell of the previous one; zeroed
	/// otherwise and on refresh.
	/// </summary>
	private int m_Chain;
	/// <summary>
	/// Cap on how many word paths CreateWordOnField carves, set per board size in CreateField.
	/// </summary>
	private int m_Max;

	// === The Game Elements ===
	private NodeController[][] m_Fields; // holds all node
	/// <summary>
	/// Kept in drag order; the last two entries decide m_ExpectNextNode.
	/// </summary>
	private List<NodeController> m_SelectNodes; // holds selected nodes
	/// <summary>
	/// A cell shared by two solved words can be added twice; GetRightAnswer removes the duplicates
	/// with Distinct.
	/// </summary>
	private List<NodeController> m_RemoveNodes; // holds removed nodes
	/// <summary>
	/// Parallel to m_ActiveAnswers: entry k is the hint for answer k, and both are added and
	/// removed together.
	/// </summary>
	private List<string> m_ActiveHints;
	private List<string> m_ActiveAnswers;
	/// <summary>
	/// The only cell a third or later node may occupy, continuing the line of the last two; (-1,-1)
	/// once that line leaves the board.
	/// </summary>
	private Point2 m_ExpectNextNode;
	/// <summary>
	/// Countdown that reports time up and clears the solved words on expiry; FixedUpdate shows its
	/// remaining time.
	/// </summary>
	private Timer m_RemoveTimer;
	private Point2 m_LastAnswerPosition;
	private bool m_IsDebug;

	// === METHODS ===
	private void Awake() {
		m_SelectNodes = new List<NodeController>();
		m_RemoveNodes = new List<NodeController>();
		m_AnswerLabel.text = string.Empty;
		m_HintLabel.text = string.Empty;
		Status = FieldStatus.Normal;
		m_LastAnswerPosition = new Point2(-1, -1);
		Instance = this;
	}

	/// <summary>
	/// Runs after Awake and uses BOMB_DELAY as the interval; Unity can serialise that public field
	/// from the inspector. The tick reports time up, then clears whatever words are already solved.
	/// </summary>
	private void Start() {
		m_RemoveTimer = new Timer(TagGenerator.Generate(5),
								  BOMB_DELAY);
		m_RemoveTimer.TimerTick = () => {
			ResultManager.Instance.SetTimeUp();
			GetRightAnswer();
		};
	}
	/// <summary>
	/// Countdown length in seconds and the divisor for the time bar; the debug buttons change it
	/// together with the timer interval.
	/// </summary>
	public int BOMB_DELAY = 5;

	private void FixedUpdate() {
		if (m_RemoveTimer.IsRunning) {
			// Example: with BOMB_DELAY 5 and 2.5 s left, the bar shows 0.5, and Convert.ToInt32
			// rounds half to even, so the label reads 2.
			float remain = m_RemoveTimer.GetRemain();
			m_TimeLabel.text = Convert.ToInt32(remain).ToString();
			m_TimeBar.value = remain / BOMB_DELAY;
		}
		// Any physics step without touches counts as the end of a drag; OnInputUp ignores it
		// unless a selection is in progress.
		if (Input.touchCount == 0) {
			OnInputUp();
		}
		switch (Status) {
			// Hiding and Moving each wait until every node animation counted in
			// m_CountOperatingNode has reported back; Refreshing is left by the coroutine started
			// in Refresh.
			case FieldStatus.Hiding:
				if (m_CountOperatingNode == 0) {
					// ProcessAfterHide refills m_CountOperatingNode with the number of falling
					// nodes, so the Moving case then waits for those.
					ProcessAfterHide();
					Status = FieldStatus.Moving;
				}
				break;
			case FieldStatus.Moving:
				if (m_CountOperatingNode == 0) {
					Status = FieldStatus.Refreshing;
					Refresh();
				}
				break;
		}
	}

	/// <summary>
	/// Immediate-mode debug overlay. The top button toggles m_IsDebug, which also keeps chain
	/// updates from starting the countdown; while debug is on, three buttons set its length.
	/// </summary>
	private void OnGUI() {
		if (GUI.Button(new Rect(0f, 0f, 80f, 50f), "DEBUG: \n" + m_IsDebug.ToString())) {
			m_IsDebug = !m_IsDebug;
		}
		if (!m_IsDebug) { return; }
		if (GUI.Button(new Rect(0f, 75f, 80f, 50f), "Time = 20")) {
			BOMB_DELAY = 20;
			// BOMB_DELAY changes as well, so the bar in FixedUpdate divides by the new length.
			m_RemoveTimer.ChangeInterval(20f);
		}
		if (GUI.Button(new Rect(0f, 150f, 80f, 50f), "Time = 40")) {
			BOMB_DELAY = 40;
			m_RemoveTimer.ChangeInterval(40f);
		}
		if (GUI.Button(new Rect(0f, 225f, 80f, 50f), "Time = 5")) {
			BOMB_DELAY = 5;
			m_RemoveTimer.ChangeInterval(5f);
		}
	}

	/// <summary>
	/// The first node is always accepted, the second only if it is an unselected hex neighbour, and
	/// any later one only if it is m_ExpectNextNode, so a selection is always a straight line. Each
	/// accepted node appends its label to the answer text.
	/// </summary>
	public void AddSelectNode(NodeController node) {
		if (m_SelectNodes.Count == 0) {
			node.Select();
			m_SelectNodes.Add(node);
			m_AnswerLabel.text += node.GetLabel();
		} else if (m_SelectNodes.Count == 1) {
			// With one node selected, this only rejects the first node being entered again.
			bool isSelected = m_SelectNodes.Exists(n => n.FieldX == node.FieldX && n.FieldY == node.FieldY);
			if (!isSelected && IsNeighbor(m_SelectNodes[0], node)) {
				node.Select();
				m_SelectNodes.Add(node);
				// From the second node on, the direction is fixed; GetExpectNode computes the next
				// cell along it.
				GetExpectNode();
				m_AnswerLabel.text += node.GetLabel();
			}
		} else if (node.FieldX == m_ExpectNextNode.x && node.FieldY == m_ExpectNextNode.y) {
			node.Select();
			m_SelectNodes.Add(node);
			GetExpectNode();
			m_AnswerLabel.text += node.GetLabel();
		}
		// Set even when the node was rejected, so OnInputUp checks the current selection once
		// touches end.
		Status = FieldStatus.Selecting;
	}
	/// <summary>
	/// Empties one slot of m_Fields without bounds checks; UpdateField is the matching write.
	/// </summary>
	public void ClearFieldNode(int x, int y) {
		m_Fields[x][y] = null;
	}

	/// <summary>
	/// Called once per finished node animation; it never drops below zero, and FixedUpdate advances
	/// Hiding or Moving when it reaches zero.
	/// </summary>
	public void UpdateOperatingNode() {
		if (m_CountOperatingNode > 0) {
			m_CountOperatingNode--;
		}
	}

	/// <summary>
	/// Builds a board for sizes 4 to 7 from NodePool nodes, centred horizontally and scaled up for
	/// the smaller sizes, then generates the first words. Example for size 4: FIELD_DIMENSION is
	/// [3,4,3,4], columns sit at x -120, -40, 40 and 120, even columns start at y -40 and odd ones
	/// at 0.
	/// </summary>
	public void CreateField(int size) {
		// Init field
		FIELD_DIMENSION = new int[size];
		for (int i = 0; i < size; i++) {
			FIELD_DIMENSION[i] = (i % 2 == 0) ? size - 1 : size;
		}
		// Init top positions
		TOP_COLUMN_POSITION = new int[FIELD_DIMENSION.Length];
		// Init Nodes
		m_Fields = new NodeController[FIELD_DIMENSION.Length][];
		for (int i = 0; i < FIELD_DIMENSION.Length; i++) {
			m_Fields[i] = new NodeController[FIELD_DIMENSION[i]];
		}

		int x = 0;
		int topPos = 0;
		switch (size) {
			case 4:
				x = -120;
				topPos = -40;
				m_Max = 10;
				transform.localScale = new Vector3(1.6f, 1.6f, 1f);
				break;
			case 5:
				x = -160;
				topPos = -25;
				m_Max = 10;
				transform.localScale = new Vector3(1.35f, 1.35f, 1f);
				break;
			case 6:
				x = -200;
				topPos = -10;
				m_Max = -12;
				transform.localScale = new Vector3(1.15f, 1.15f, 1f);
				break;
			case 7:
				x = -240;
				topPos = 0;
				m_Max = 20;
				break;
		}

		for (int i = 0; i < m_Fields.Length; i++) {
			if (i % 2 == 0) {
				TOP_COLUMN_POSITION[i] = topPos;
			} else {
				TOP_COLUMN_POSITION[i] = topPos + 40;
			}
			for (int j = 0; j < m_Fields[i].Length; j++) {
				GameObject node = NodePool.Instance.GetNode();
				node.transform.parent = transform;
				node.transform.localScale = Vector3.one;
				node.transform.localPosition = new Vector3(x, TOP_COLUMN_POSITION[i] - (NODE_DISTANCE * j), 1f);
				node.name = Utilities.GetObjectName(i, j);
				node.SetActive(true);
				// Each node stores its (column, row), which selection, adjacency and falling all
				// match on.
				m_Fields[i][j] = node.GetComponent<NodeController>();
				m_Fields[i][j].SetFieldPosition(i, j);
			}
			x += NODE_DISTANCE;
		}
		// Create word on field
		m_ActiveHints = new List<string>();
		m_ActiveAnswers = new List<string>();
		// HintMangaer is initialised before CreateWordOnField queries its word lists.
		HintMangaer.Instance.Init();
		CreateWordOnField();
	}

	public void UpdateField(NodeController node, int x, int y) {
		m_Fields[x][y] = node;
	}

	/// <summary>
	/// Works on a scratch grid where each cell starts with threshold (2) uses, and count holds the
	/// cells not yet used at all. It repeatedly takes candidate straight paths from Find, picks a
	/// random one of two or more cells, spends a use on each of its cells and continues from its
	/// last cell, so paths chain end to start. It stops at m_Max paths, when every cell is used, or
	/// after 70 rounds, then fills the paths with unused words that agree with letters already
	/// placed.
	/// </summary>
	private void CreateWordOnField() {
		int count = 0;
		int threshold = 2;
		int[][] field = new int[FIELD_DIMENSION.Length][];
		for (int i = 0; i < FIELD_DIMENSION.Length; i++) {
			field[i] = new int[FIELD_DIMENSION[i]];
			for (int j = 0; j < FIELD_DIMENSION[i]; j++) {
				field[i][j] = threshold;
				count++;
			}
		}
		// First pos
		int randomX = UnityEngine.Random.Range(0, FIELD_DIMENSION.Length);
		int randomY = UnityEngine.Random.Range(0, FIELD_DIMENSION[randomX]);
		List<List<Point2>> wordsPos = new List<List<Point2>>();
		bool fullLine = false;
		int loop = 0;
		while (count > 0) {
			List<Point2>[] points = Find(randomX, randomY, field, fullLine);
			// Shuffle points
			ShuffleListPoint(points);
			bool isFounded = false;
			for (int i = 0; i < points.Length; i++) {
				// A one-cell candidate is only the start point, not a word.
				if (points[i].Count > 1) {
					foreach (Point2 p in points[i]) {
						// count drops only on a cell's first use, so it reaches 0 exactly when no
						// cell is left at threshold.
						if (field[p.x][p.y] == threshold) {
							count--;
						}
						field[p.x][p.y]--;
					}
					// Full lines from Find always run top to bottom or left to right; reversing
					// half of them varies word direction. Half-lines already begin at the chain
					// cell and stay as they are.
					if (fullLine) {
						int random = UnityEngine.Random.Range(0, 2);
						if (random > 0) {
							points[i].Reverse();
						}
					}
					// The next search starts at this path's last cell. If that cell has a use
					// left, Find returns half-lines beginning there, so the next word starts where
					// this one ends; otherwise an untouched cell is sought.
					randomX = points[i][points[i].Count - 1].x;
					randomY = points[i][points[i].Count - 1].y;
					if (field[randomX][randomY] > 0) {
						fullLine = false;
					} else {
						fullLine = true;
					}
					isFounded = true;
					wordsPos.Add(points[i]);
					break;
				}
			}
			// No usable run of two or more cells passes through this cell, so the next round
			// starts from a fresh cell.
			if (!isFounded) {
				fullLine = true;
			}
			if (wordsPos.Count == m_Max || count == 0) {
				break;
			}
			// count is above zero here, so FindEmptyPos always finds a cell still at threshold.
			if (fullLine) {
				FindEmptyPos(field, threshold, ref randomX, ref randomY);
			}
			loop++;
			if (loop >= 70) {
				Debug.LogError("loop too much");
				break;
			}
		}
		for (int i = 0; i < wordsPos.Count; i++) {
			if (wordsPos[i].Count <= 1) {
				Debug.Log(wordsPos[i].Count);
				continue;
			}
			// Candidates have the path's length, are not already an answer, and match the first
			// character of any label that earlier words put on the path's cells; empty labels
			// impose nothing.
			var temp = HintMangaer.Instance.GetWordListByLength(wordsPos[i].Count)
									.Where(s => !m_ActiveAnswers.Exists(ss => ss.Equals(s.Word)))
									.Where(s => {
										for (int j = 0; j < wordsPos[i].Count; j++) {
											string temp2 = m_Fields[wordsPos[i][j].x][wordsPos[i][j].y].GetLabel();
											if (temp2.Length == 0) { continue; }
											if (!temp2[0].Equals(s.Word[j])) {
												return false;
											}
										}
										return true;
									}).ToList();
			// A path with no fitting word stays unlabelled; its cells are handled by the gap
			// filling below.
			if (temp.Count == 0) {
				Debug.Log("cannot find word for " + i);
				continue;
			}
			int temp3 = UnityEngine.Random.Range(0, temp.Count);
			// Answer and hint are added together so both lists stay index-aligned.
			m_ActiveAnswers.Add(temp[temp3].Word);
			Debug.Log(temp[temp3].Word + wordsPos[i][0].x + " " + wordsPos[i][0].y);
			m_ActiveHints.Add(HintMangaer.Instance.GetHint(temp[temp3].Index));
			for (int j = 0; j < wordsPos[i].Count; j++) {
				NodeController node = m_Fields[wordsPos[i][j].x][wordsPos[i][j].y];
				node.SetLabel(temp[temp3].Word[j].ToString());
			}
		}

		List<Point2> emptyPoints = new List<Point2>();
		for (int i = 0; i < FIELD_DIMENSION.Length; i++) {
			for (int j = 0; j < FIELD_DIMENSION[i]; j++) {
				if (m_Fields[i][j].HasLabel()) { continue; }
				emptyPoints.Add(new Point2(i, j));
			}
		}

		// Each gap tries its labelled neighbours in order. The first unused two-letter word
		// starting with a neighbour's letter gives the gap its second letter and becomes an extra
		// answer. While none fits, the gap gets a fixed label; a gap with no labelled neighbour
		// stays empty.
		foreach (Point2 p in emptyPoints) {
			List<Point2> around = FindAroud(p.x, p.y);
			if (around.Count > 0) {
				for (int i = 0; i < around.Count; i++) {
					var word = HintMangaer.Instance.GetWordListByLength(2)
										.Where(s => !m_ActiveAnswers.Exists(d => d.Equals(s.Word)))
										.FirstOrDefault(s => s.Word[0].Equals(m_Fields[around[i].x][around[i].y].GetLabel()[0]));
					if (word != null) {
						m_Fields[p.x][p.y].SetLabel(word.Word[1].ToString());
						m_ActiveAnswers.Add(word.Word);
						Debug.Log(word.Word + p.x + " " + p.y);
						m_ActiveHints.Add(HintMangaer.Instance.GetHint(word.Index));
						break;
					} else {
						m_Fields[p.x][p.y].SetLabel("あ");
					}
				}
			}
		}

		// The first hint is shown and becomes the one CheckAnswer tests.
		m_HintLabel.text = m_ActiveHints[0];
		m_CurrentHint = 0;
	}
	/// <summary>
	/// On a match, both parallel entries are removed, and the index then already points at the
	/// following hint, wrapping to 0 past the end. Example: hints [A,B,C] at index 2; solving C
	/// leaves [A,B], and index 2 wraps to 0.
	/// </summary>
	private bool CheckAnswer() {
		if (m_AnswerLabel.text.Equals(m_ActiveAnswers[m_CurrentHint])) {
			m_ActiveHints.RemoveAt(m_CurrentHint);
			m_ActiveAnswers.RemoveAt(m_CurrentHint);
			if (m_ActiveHints.Count > 0) {
				if (m_CurrentHint >= m_ActiveHints.Count) {
					m_CurrentHint = 0;
					m_HintLabel.text = m_ActiveHints[0];
				} else {
					m_HintLabel.text = m_ActiveHints[m_CurrentHint];
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Cycles forward through the hints with wrap-around; does nothing with one hint or none.
	/// </summary>
	public void OnNextHintTap() {
		if (m_ActiveHints.Count > 1) {
			m_CurrentHint++;
			if (m_CurrentHint >= m_ActiveHints.Count) {
				m_CurrentHint = 0;
			}
			m_HintLabel.text = m_ActiveHints[m_CurrentHint];
		}
	}
	/// <summary>
	/// Mirror of OnNextHintTap, wrapping from the first hint to the last.
	/// </summary>
	public void OnPrevHintTap() {
		if (m_ActiveHints.Count > 1) {
			m_CurrentHint--;
			if (m_CurrentHint < 0) {
				m_CurrentHint = m_ActiveHints.Count - 1;
			}
			m_HintLabel.text = m_ActiveHints[m_CurrentHint];
		}
	}

	/// <summary>
	/// Collapses columns over removed nodes. Nodes above a removed node are told to move down, and
	/// new pooled nodes are spawned above the column to refill it. m_CountOperatingNode is rebuilt
	/// from zero to count every moving node, which the Moving state waits on.
	/// </summary>
	private void ProcessAfterHide() {
		NodeComparer comparer = new NodeComparer();
		// NodeComparer's order decides which removed node of a column is handled first and so
		// absorbs the removed nodes above it.
		m_RemoveNodes.Sort(comparer);
		m_CountOperatingNode = 0;
		for (int i = 0; i < m_RemoveNodes.Count; i++) {
			NodeController currentNode = m_RemoveNodes[i];
			// If this node is processed, it move to (-1, -1)
			if (currentNode.FieldX == -1 && currentNode.FieldY == -1) {
				continue;
			}
			// One shift for the removed node itself, plus one for each removed node above it.
			int countMove = 1;
			for (int j = currentNode.FieldY - 1; j > -1; j--) {
				// If node is in m_RemoveNodes, it will be moved after processed,
				// so don't move it
				int index = m_RemoveNodes.FindIndex(n => n.FieldX == currentNode.FieldX && n.FieldY == j);
				// Example: with rows 3 and 1 removed in one column, row 2 moves down 1, row 1
				// raises the count to 2, row 0 moves down 2, and two new nodes fill rows 0 and 1.
				if (index != -1) {
					countMove++;
					m_RemoveNodes[index].MarkRemove();
				} else {
					m_Fields[currentNode.FieldX][j].Move(countMove);
					m_CountOperatingNode++;
				}
			}
			float localX = currentNode.transform.localPosition.x / transform.localScale.x;
			// New nodes start stacked above the column: the first countMove rows above its top,
			// each later one a row lower.
			int topY = TOP_COLUMN_POSITION[currentNode.FieldX] + NODE_DISTANCE * countMove;
			for (int j = 0; j < countMove; j++) {
				GameObject node = NodePool.Instance.GetNode();
				node.transform.parent = transform;
				node.transform.localScale = Vector3.one;
				node.transform.localPosition = new Vector3(localX, topY, 1f);
				node.SetActive(true);
				topY -= NODE_DISTANCE;
				var nodeController = node.GetComponent<NodeController>();
				// Rename node
				node.name = Utilities.GetObjectName(currentNode.FieldX, j);
				// Update node position
				nodeController.SetFieldPosition(currentNode.FieldX, j - countMove);
				nodeController.Move(countMove);
				nodeController.Reset();
				m_CountOperatingNode++;
			}
		}
		// Clear removed node list
		m_RemoveNodes.Clear();
	}

	/// <summary>
	/// Answers and hints are dropped before relabelling; the regeneration runs as a coroutine, so
	/// Status stays Refreshing until it ends.
	/// </summary>
	private void Refresh() {
		m_ActiveHints.Clear();
		m_ActiveAnswers.Clear();
		StartCoroutine(HideLabelSequential());
	}

	/// <summary>
	/// Hides labels one column per 0.1 s, resets the chain without starting the countdown, builds
	/// new words and sets Status back to Normal.
	/// </summary>
	private IEnumerator HideLabelSequential() {
		for (int i = 0; i < FIELD_DIMENSION.Length; i++) {
			for (int j = 0; j < FIELD_DIMENSION[i]; j++) {
				m_Fields[i][j].HideLabel();
			}
			yield return new WaitForSeconds(0.1f);
		}

		ResetChain(true);
		CreateWordOnField();

		Status = FieldStatus.Normal;
	}

	/// <summary>
	/// Only runs in Selecting with at least one selected node, and always clears the spelled text.
	/// </summary>
	private void OnInputUp() {
		if (Status != FieldStatus.Selecting) { return; }
		if (m_SelectNodes.Count <= 0) { return; }
		if (CheckAnswer()) {
			ResultManager.Instance.SetRight();
			// The chain grows when the new word starts on the last stored node of the previous
			// correct word, matching how CreateWordOnField chains paths; otherwise it resets.
			if (m_RemoveNodes.Count > 0 &&
				m_SelectNodes[0].FieldX == m_RemoveNodes[m_RemoveNodes.Count - 1].FieldX &&
				m_SelectNodes[0].FieldY == m_RemoveNodes[m_RemoveNodes.Count - 1].FieldY) {
				IncreateChain();
			} else {
				ResetChain();
			}
			// Correct nodes stay selected and wait in m_RemoveNodes until GetRightAnswer hides
			// them.
			m_RemoveNodes.AddRange(m_SelectNodes);
			m_SelectNodes.Clear();
			// Solving the last hint clears the board at once instead of waiting for the countdown.
			if (m_ActiveHints.Count == 0) {
				GetRightAnswer();
			}
		} else {
			m_RemoveTimer.Resume();
			ResultManager.Instance.SetWrong();
			// Nodes that already belong to a solved word keep their selection; only the rest are
			// deselected.
			foreach (NodeController node in m_SelectNodes) {
				if (m_RemoveNodes.Exists(n => n.FieldX == node.FieldX && n.FieldY == node.FieldY)) {
					continue;
				} else {
					node.Deselect();
				}
			}
			m_SelectNodes.Clear();
		}
		m_AnswerLabel.text = string.Empty;
	}

	/// <summary>
	/// Each chained word starts the countdown again, unless debug mode is on.
	/// </summary>
	private void IncreateChain() {
		m_Chain++;
		m_ChainLabel.text = m_Chain.ToString();
		if (!m_IsDebug) {
			m_RemoveTimer.Start();
		}
	}

	/// <summary>
	/// With isClear, only the chain is zeroed. Otherwise a stopped countdown is started, while a
	/// running one keeps its remaining time.
	/// </summary>
	private void ResetChain(bool isClear = false) {
		m_Chain = 0;
		m_ChainLabel.text = m_Chain.ToString();
		if (isClear) { return; }
		if (!m_IsDebug && !m_RemoveTimer.IsRunning) {
			m_RemoveTimer.Start();
		}
	}

	/// <summary>
	/// Hex adjacency on the staggered grid: rows ±1 in the same column, or rows r and r+1 of an
	/// adjacent taller column, or rows r-1 and r of an adjacent shorter column. offSet is -1 when
	/// node1's column is the shorter one, and the two early returns reject the out-of-reach
	/// diagonal in each case. Example for size 4: (0,1) touches (1,1) and (1,2) but not (1,0).
	/// </summary>
	private bool IsNeighbor(NodeController node1, NodeController node2) {
		int differX = node1.FieldX - node2.FieldX;
		int differY = node1.FieldY - node2.FieldY;
		int offSet = FIELD_DIMENSION[node1.FieldX] - FIELD_DIMENSION[node2.FieldX];

		// Check Offscreen node
		if (offSet == -1 && differY == 1) {
			return false;
		} else if (offSet == 1 && differY == -1) {
			return false;
		}
		differX = Mathf.Abs(differX);
		differY = Mathf.Abs(differY);
		if (differX == 0 && differY == 1) {
			return true;
		} else if (differY == 0 && differX == 1) {
			return true;
		} else if (differX == 1 && differY == 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collects straight runs through (x,y) along the three hex axes, following only cells with
	/// uses left and capping each list at 5 cells. With fullLine, each axis yields one list through
	/// the point (3 lists). Otherwise each of the six directions yields its own list (6 lists),
	/// each beginning at (x,y).
	/// </summary>
	private List<Point2>[] Find(int x, int y, int[][] field, bool fullLine = true) {
		List<Point2>[] points;
		if (fullLine) {
			points = new List<Point2>[3];
		} else {
			points = new List<Point2>[6];
		}
		int lP;
		int rP;
		for (int i = 0; i < points.Length; i++) {
			points[i] = new List<Point2>();
		}
		if (fullLine) {
			// In full mode both directions share one list, so the 5-cell cap covers the whole
			// line.
			lP = rP = 0;
			points[0].Add(new Point2(x, y));
		} else {
			lP = 0;
			rP = 1;
			points[lP].Add(new Point2(x, y));
			points[rP].Add(new Point2(x, y));
		}

		for (int i = y - 1; i > -1; i--) {
			if (field[x][i] > 0) {
				// The cap is checked before adding, so no list exceeds 5 cells.
				if (points[rP].Count > 4) { break; }
				points[rP].Insert(0, new Point2(x, i));
			} else {
				break;
			}
		}

		for (int i = y + 1; i < FIELD_DIMENSION[x]; i++) {
			if (field[x][i] > 0) {
				if (points[lP].Count > 4) { break; }
				points[lP].Add(new Point2(x, i));
			} else {
				break;
			}
		}

		// Upward cells were inserted at the front; reversing puts (x,y) first so the half-line
		// reads outward from the start.
		if (!fullLine) {
			points[rP].Reverse();
		}
		if (fullLine) {
			lP = rP = 1;
			points[1].Add(new Point2(x, y));
		} else {
			lP = 2;
			rP = 3;
			points[lP].Add(new Point2(x, y));
			points[rP].Add(new Point2(x, y));
		}
		// Going right, the down-right neighbour is row y+1 in a taller column and row y in a
		// shorter one.
		for (int i = x + 1; i < FIELD_DIMENSION.Length; i++) {
			Point2 lastPoint = points[lP][points[lP].Count - 1];
			if (FIELD_DIMENSION[i] > FIELD_DIMENSION[i - 1]) {
				if (field[i][lastPoint.y + 1] > 0) {
					if (points[lP].Count > 4) { break; }
					points[lP].Add(new Point2(i, lastPoint.y + 1));
				} else {
					break;
				}
			} else {
				if (lastPoint.y < FIELD_DIMENSION[i] && field[i][lastPoint.y] > 0) {
					if (points[lP].Count > 4) { break; }
					points[lP].Add(new Point2(i, lastPoint.y));
				} else {
					break;
				}
			}
		}

		// Going left, the up-left neighbour is row y in a taller column and row y-1 in a shorter
		// one.
		for (int i = x - 1; i > -1; i--) {
			Point2 firstPoint = points[rP][0];
			if (FIELD_DIMENSION[i] > FIELD_DIMENSION[i + 1]) {
				if (field[i][firstPoint.y] > 0) {
					if (points[rP].Count > 4) { break; }
					points[rP].Insert(0, new Point2(i, firstPoint.y));
				} else {
					break;
				}
			} else {
				if (firstPoint.y - 1 > -1 && field[i][firstPoint.y - 1] > 0) {
					if (points[rP].Count > 4) { break; }
					points[rP].Insert(0, new Point2(i, firstPoint.y - 1));
				} else {
					break;
				}
			}
		}

		if (!fullLine) {
			points[rP].Reverse();
		}
		if (fullLine) {
			lP = rP = 2;
			points[2].Add(new Point2(x, y));
		} else {
			lP = 4;
			rP = 5;
			points[lP].Add(new Point2(x, y));
			points[rP].Add(new Point2(x, y));
		}
		// Second diagonal: going right moves up (row y into a taller column, y-1 into a shorter
		// one); going left moves down (y+1 into a taller column, y into a shorter one).
		for (int i = x + 1; i < FIELD_DIMENSION.Length; i++) {
			Point2 lastPoint = points[lP][points[lP].Count - 1];
			if (FIELD_DIMENSION[i] > FIELD_DIMENSION[i - 1]) {
				if (field[i][lastPoint.y] > 0) {
					if (points[lP].Count > 4) { break; }
					points[lP].Add(new Point2(i, lastPoint.y));
				} else {
					break;
				}
			} else {
				if (lastPoint.y - 1 > -1 && field[i][lastPoint.y - 1] > 0) {
					if (points[lP].Count > 4) { break; }
					points[lP].Add(new Point2(i, lastPoint.y - 1));
				} else {
					break;
				}
			}
		}

		for (int i = x - 1; i > -1; i--) {
			Point2 firstPoint = points[rP][0];
			if (FIELD_DIMENSION[i] > FIELD_DIMENSION[i + 1]) {
				if (field[i][firstPoint.y + 1] > 0) {
					if (points[rP].Count > 4) { break; }
					points[rP].Insert(0, new Point2(i, firstPoint.y + 1));
				} else {
					break;
				}
			} else {
				if (firstPoint.y < FIELD_DIMENSION[i] && field[i][firstPoint.y] > 0) {
					if (points[rP].Count > 4) { break; }
					points[rP].Insert(0, new Point2(i, firstPoint.y));
				} else {
					break;
				}
			}
		}

		if (!fullLine) {
			points[rP].Reverse();
		}

		return points;
	}

	/// <summary>
	/// Returns the labelled hex neighbours of (i,j): above, below, then the right column (same row
	/// and the staggered row), then the left column, using the same stagger rule as IsNeighbor.
	/// </summary>
	private List<Point2> FindAroud(int i, int j) {
		int i1 = 0, j1 = 0;
		List<Point2> result = new List<Point2>();
		i1 = i;
		j1 = j - 1;
		if (j1 > -1 && m_Fields[i1][j1].HasLabel()) {
			result.Add(new Point2(i1, j1));
		}

		i1 = i;
		j1 = j + 1;
		if (j1 < FIELD_DIMENSION[i1] && m_Fields[i1][j1].HasLabel()) {
			result.Add(new Point2(i1, j1));
		}

		i1 = i + 1;
		j1 = j;
		if (i1 < FIELD_DIMENSION.Length) {
			if (j1 < FIELD_DIMENSION[i1] && m_Fields[i1][j1].HasLabel()) {
				result.Add(new Point2(i1, j1));
			}
			if (FIELD_DIMENSION[i1] > FIELD_DIMENSION[i]) {
				if (++j1 < FIELD_DIMENSION[i1] && m_Fields[i1][j1].HasLabel()) {
					result.Add(new Point2(i1, j1));
				}
			} else {
				if (--j1 > -1 && m_Fields[i1][j1].HasLabel()) {
					result.Add(new Point2(i1, j1));
				}
			}
		}

		i1 = i - 1;
		j1 = j;
		if (i1 > -1) {
			if (j1 < FIELD_DIMENSION[i1] && m_Fields[i1][j1].HasLabel()) {
				result.Add(new Point2(i1, j1));
			}
			if (FIELD_DIMENSION[i1] > FIELD_DIMENSION[i]) {
				if (++j1 < FIELD_DIMENSION[i1] && m_Fields[i1][j1].HasLabel()) {
					result.Add(new Point2(i1, j1));
				}
			} else {
				if (--j1 > -1 && m_Fields[i1][j1].HasLabel()) {
					result.Add(new Point2(i1, j1));
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Scans column by column for the first cell still at threshold, meaning it is in no path yet,
	/// and writes it to x and y; gives (-1,-1) if there is none.
	/// </summary>
	private void FindEmptyPos(int[][] field, int threshold, ref int x, ref int y) {
		for (int i = 0; i < FIELD_DIMENSION.Length; i++) {
			for (int j = 0; j < field[i].Length; j++) {
				if (field[i][j] == threshold) {
					x = i;
					y = j;
					return;
				}
			}
		}
		x = -1;
		y = -1;
	}

	/// <summary>
	/// Extends the step from the second-last to the last selected node by one cell. In the same
	/// column the vertical step repeats; across columns the row depends on whether the step went up
	/// or down and which column is taller. Example for size 4: (0,1) then (1,1) steps up-right, so
	/// the expected cell is (2,0).
	/// </summary>
	private void GetExpectNode() {
		// Created on first use, then mutated in place.
		if (m_ExpectNextNode == null) {
			m_ExpectNextNode = new Point2(-1, -1);
		}

		NodeController leftNode = m_SelectNodes[m_SelectNodes.Count - 2];
		NodeController rightNode = m_SelectNodes[m_SelectNodes.Count - 1];
		if (leftNode.FieldX == rightNode.FieldX) {
			if (leftNode.FieldY < rightNode.FieldY) {
				m_ExpectNextNode.x = rightNode.FieldX;
				m_ExpectNextNode.y = rightNode.FieldY + 1;
			} else {
				m_ExpectNextNode.x = rightNode.FieldX;
				m_ExpectNextNode.y = rightNode.FieldY - 1;
			}
		} else {
			// Left column taller: a smaller right row was an up step (row stays), an equal row a
			// down step (row +1).
			if (FIELD_DIMENSION[leftNode.FieldX] > FIELD_DIMENSION[rightNode.FieldX]) {
				if (leftNode.FieldY > rightNode.FieldY) {
					if (leftNode.FieldX < rightNode.FieldX) {
						m_ExpectNextNode.x = rightNode.FieldX + 1;
					} else {
						m_ExpectNextNode.x = rightNode.FieldX - 1;
					}
					m_ExpectNextNode.y = rightNode.FieldY;
				} else if (leftNode.FieldY == rightNode.FieldY) {
					if (leftNode.FieldX < rightNode.FieldX) {
						m_ExpectNextNode.x = rightNode.FieldX + 1;
					} else {
						m_ExpectNextNode.x = rightNode.FieldX - 1;
					}
					m_ExpectNextNode.y = rightNode.FieldY + 1;
				}
			} else {
				// Left column shorter: a larger right row was a down step (row stays), an equal
				// row an up step (row -1).
				if (leftNode.FieldY < rightNode.FieldY) {
					if (leftNode.FieldX < rightNode.FieldX) {
						m_ExpectNextNode.x = rightNode.FieldX + 1;
					} else {
						m_ExpectNextNode.x = rightNode.FieldX - 1;
					}
					m_ExpectNextNode.y = rightNode.FieldY;
				} else if (leftNode.FieldY == rightNode.FieldY) {
					if (leftNode.FieldX < rightNode.FieldX) {
						m_ExpectNextNode.x = rightNode.FieldX + 1;
					} else {
						m_ExpectNextNode.x = rightNode.FieldX - 1;
					}
					m_ExpectNextNode.y = rightNode.FieldY - 1;
				}
			}
		}
		// Off-board targets become (-1,-1), which no node matches, so the selection cannot grow
		// further.
		if (m_ExpectNextNode.x < 0 || m_ExpectNextNode.x >= FIELD_DIMENSION.Length ||
			m_ExpectNextNode.y < 0 || m_ExpectNextNode.y >= FIELD_DIMENSION[m_ExpectNextNode.x]) {
			m_ExpectNextNode.x = -1;
			m_ExpectNextNode.y = -1;
		}
	}

	/// <summary>
	/// Hides each distinct solved node, passing its position in the list, and removes any drag
	/// highlight. It then waits in Hiding for that many animations, stops the countdown and resets
	/// its display.
	/// </summary>
	private void GetRightAnswer() {
		m_AnswerLabel.text = string.Empty;
		// A cell shared by two solved words appears twice; Distinct keeps one entry, so it is
		// hidden and counted once.
		m_RemoveNodes = m_RemoveNodes.Distinct().ToList();
		for (int i = 0; i < m_RemoveNodes.Count; i++) {
			m_RemoveNodes[i].HideNode(i);
		}
		for (int i = 0; i < m_SelectNodes.Count; i++) {
			m_SelectNodes[i].Deselect();
		}
		m_CountOperatingNode = m_RemoveNodes.Count;
		Status = FieldStatus.Hiding;
		m_RemoveTimer.Stop();
		m_TimeLabel.text = "5";
		m_TimeBar.value = 1f;
	}

	/// <summary>
	/// Fisher–Yates shuffle in place: slot i swaps with a random index from i to the end, because
	/// the int upper bound is exclusive.
	/// </summary>
	private void ShuffleListPoint(List<Point2>[] points) {
		for (int i = 0; i < points.Length; i++) {
			int random = UnityEngine.Random.Range(i, points.Length);
			List<Point2> temp = points[i];
			points[i] = points[random];
			points[random] = temp;
		}
	}
}

/// <summary>
/// Sorts point lists longest first: the result is positive when l2 is longer, so l1 goes after it.
/// </summary>
public class WordPointComparer : IComparer<List<Point2>> {
	public int Compare(List<Point2> l1, List<Point2> l2) {
		return l2.Count - l1.Count;
	}
}
