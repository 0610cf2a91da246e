/*
 * Drives a square match-three board held by a UIDesk: it fills the board, tests and performs swaps
 * of neighbouring elements, finds runs of three or more equal names, scores them, removes them and
 * drops new elements into the holes. All methods read and write desk.matrix, indexed [x, y], and
 * TempChange and GenerateNewItems keep each moved element's x and y equal to its slot. CheckWon
 * marks runs through isChecked, DelWonElements removes marked elements and leaves null slots, and
 * GenerateNewItems fills those nulls, so they must run in that order. desk.level acts as a score
 * multiplier that grows per scored group and drops to 1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeskController
{

    private UIDesk desk;
    /// <summary>
    /// Eight sprite names. Slots 0 to 3 are the theme's ordinary symbols, and slots 4 to 7 are
    /// always mark_01_1, mark_12_1, mark_01, mark_12, in that order, because GenerateSprite picks
    /// by index and relies on slots 6 and 7 lying two above slots 4 and 5.
    /// </summary>
    internal List<string> itemsList;
    /// <summary>
    /// Multiplier for every score in CalcScore, set once in the constructor from the player's last
    /// bet.
    /// </summary>
    private float betCoeff = 1;

    public DeskController (UIDesk desk)
    {
        this.desk = desk;

        itemsList = new List<string>(new string[] {
            "mark_01_1",
            "mark_02",
            "mark_03",
            "mark_04",
            "mark_05",
            "mark_12_1",
            "mark_01",
            "mark_12"
        }
		);

        // Float division by 30: a last bet of 2 on 30 lines gives 60 / 30 = 2 and doubles all
        // scores, while 1 on 15 lines gives 0.5.
        betCoeff = (float)World.player.get_last_bet () * World.player.get_last_bet_lines () / 30f;

        // Each listed theme replaces only the four ordinary symbols, and the four special names
        // stay in slots 4 to 7. A theme without a case keeps the default list built above.
        switch (ThemeManager.CurrentTheme) {


						case ETheme.green:

						itemsList = new List<string> (new string[] {                                                    

                                                 "mark_04",
                                                 "mark_07",
                                                 "mark_08",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
																				);
							break;
						case ETheme.usa:

						itemsList = new List<string> (new string[] {                                                    
                                                 "mark_02",
                                                 "mark_06",
                                                 "mark_07",
                                                 "mark_09",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.mexico:

						itemsList = new List<string> (new string[] {                                                   
                                                 "mark_07",
                                                 "mark_05",
                                                 "mark_06",
                                                 "mark_08",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.indiana:

						itemsList = new List<string> (new string[] {                                                
                                                 "mark_03",
                                                 "mark_04",
                                                 "mark_08",
                                                 "mark_05",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.africa:

						itemsList = new List<string> (new string[] {                                                 
                                                 "mark_03",
                                                 "mark_05",
                                                 "mark_08",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.egypt:

						itemsList = new List<string> (new string[] {                                                
                                                 "mark_03",
                                                 "mark_04",
                                                 "mark_05",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.italy:
						itemsList = new List<string> (new string[] {
				                                 "mark_02",
				                                 "mark_03",
				                                 "mark_07",
				                                 "mark_09",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
						}
						);
						break;
						case ETheme.germany:

						itemsList = new List<string> (new string[] {                                                
                                                 "mark_02",
                                                 "mark_04",
                                                 "mark_10",
                                                 "mark_08",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.ukraine:

						itemsList = new List<string> (new string[] {                                                  
                                                 "mark_05",
                                                 "mark_09",
                                                 "mark_10",
                                                 "mark_08",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.turkey:

						itemsList = new List<string> (new string[] {                                             
                                                 "mark_02",
                                                 "mark_06",
                                                 "mark_07",
                                                 "mark_08",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
				break;


						case ETheme.china:

						itemsList = new List<string> (new string[] {                                                 
                                                 "mark_06",
                                                 "mark_02",
                                                 "mark_07",
                                                 "mark_09",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.india:

						itemsList = new List<string> (new string[] {                                                 
                                                 "mark_09",
                                                 "mark_02",
                                                 "mark_07",
                                                 "mark_08",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.russia:

						itemsList = new List<string> (new string[] {                                                 
                                                 "mark_04",
                                                 "mark_05",
                                                 "mark_07",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.japan:

						itemsList = new List<string> (new string[] {                                                 
                                                 "mark_02",
                                                 "mark_04",
                                                 "mark_07",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
						break;
						case ETheme.australia:

						itemsList = new List<string> (new string[] {                                              
                                                 "mark_02",
                                                 "mark_06",
                                                 "mark_08",
                                                 "mark_10",
                                                 "mark_01_1",
                                                 "mark_12_1",
                                                 "mark_01",
                                                 "mark_12"
                                        }
										);
				break;			

		}
    }

    /// <summary>
    /// Tweens every element from its current position up by UIDesk.height over 0.8 seconds, the
    /// same offset GenerateMatrix starts new elements from. Every cell must be non-null, since each
    /// slot is dereferenced.
    /// </summary>
    public void RegenerateMatrix(Action onFinish)
    {
        for (int i = 0; i < desk.size; i++) {
            for (int j = 0; j < desk.size; j++) {
                var newPos = desk.matrix[i,j].position;
                newPos.y += UIDesk.height;
                // All tweens share one duration, so only the tween at (0,0) carries onFinish and
                // the callback fires once rather than size × size times.
                desk.matrix[i,j].tweenPosition = MatchTweener.Begin(desk.matrix[i,j].position, newPos, 0.8f, (i == 0 && j == 0) ? onFinish : null);
            }
        }
    }

    /// <summary>
    /// Builds a fresh size × size matrix, filling by increasing x and then y, with each cell
    /// dropping into place from UIDesk.height above over 0.8 seconds. Because of this order, the
    /// cells at lower x in the same row and at lower y in the same column are already filled when
    /// CheckSpriteOnGenerate looks at them. onFinish goes on the (0,0) tween only.
    /// </summary>
    public void GenerateMatrix(Action onFinish)
    {
        desk.matrix = new Element[desk.size, desk.size];
        for (int i = 0; i < desk.size; i++) {
            for (int j = 0; j < desk.size; j++) {
                var pos = desk.GetCellPosition(i, j);
                var finalPos = pos;
                pos.y += UIDesk.height;
                var sprite = GenerateSprite();

                var checkedOnGenerate = CheckSpriteOnGenerate(sprite.name, i, j);
                // Draws again until the sprite passes the check, so at most one of the three
                // preceding cells in each direction shares its name, which rules out a run of
                // three ending at this cell.
                while (!checkedOnGenerate) {
                    sprite = GenerateSprite();
                    checkedOnGenerate = CheckSpriteOnGenerate(sprite.name, i, j);
                }

                var element = new Element(sprite, pos, (Vector3)desk.cellSize, desk.atlas, desk);
                element.tweenPosition = MatchTweener.Begin(pos, finalPos, 0.8f, (i == 0 && j == 0) ? onFinish : null);

                desk.Add (element, i, j);
            }
        }
    }

    /// <summary>
    /// Returns false when two or more of the up to three cells just before (x, y) along the first
    /// index, or two or more of those along the second index, have a name containing the
    /// candidate's. The counted cells need not be adjacent: names A, B, A at x-1, x-2, x-3 give a
    /// count of 2 and reject A.
    /// </summary>
    private bool CheckSpriteOnGenerate(string spriteName, int x, int y)
    {
        string name = spriteName;
        // Element stores both mark_01 and mark_01_1 as elementName mark_01_1, so the candidate is
        // cut to mark_01 (and likewise for mark_12), which Contains then matches in that stored
        // name.
        if (spriteName == "mark_01_1") {
            name = "mark_01";
        } 
        if (spriteName == "mark_12_1") {
            name = "mark_12";
		} 

        int checker = 0;
        int maxToNext = 3;
        int i = x - 1;
        // Stops at index 0, so near the edge fewer than three cells are checked. At x = 1 only x =
        // 0 is looked at, and the count can never reach 2.
        while (i >= 0 && i >= x - maxToNext) {
            if (desk.matrix[i--, y].elementName.Contains(name)) {
                checker ++;
            }
        }

        if (checker > 1) {
            return false;
        }

        checker = 0;
        int k = y - 1;
        while (k >= 0 && k >= y - maxToNext) {
            if (desk.matrix[x, k--].elementName.Contains(name)) {
                checker ++;
            }
        }

        if (checker > 1) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Swaps the two elements' stored coordinates and writes each into the matrix at its new slot,
    /// so the pair trades places logically without moving on screen. Calling it twice restores both
    /// coordinates and both slots, which is how CanChange tests a swap and undoes it.
    /// </summary>
    private void TempChange(Element e1, Element e2)
    {
        int tx = e1.x;
        int ty = e1.y;

        e1.x = e2.x;
        e1.y = e2.y;

        e2.x = tx;
        e2.y = ty;

        desk.matrix[e1.x, e1.y] = e1;
        desk.matrix[e2.x, e2.y] = e2;
    }

    /// <summary>
    /// True only for orthogonal neighbours: (2,3) and (3,3) give 1 + 0 = 1, while the diagonal pair
    /// (2,3) and (3,4) gives 2 and the same cell gives 0.
    /// </summary>
    public bool isBesideEllements(Element e1, Element e2)
    {
        return (Mathf.Abs(e1.x - e2.x) + Mathf.Abs(e1.y - e2.y) == 1);
    }

    /// <summary>
    /// Answers whether swapping two neighbours would create a run of three equal names, by
    /// performing the swap with TempChange, scanning, and swapping back. After the swap, four scans
    /// each cover up to seven cells on one line: e2's name in row e2.y around e1.x and in column
    /// e2.x around e1.y, then e1's name in row e1.y around e2.x and in column e1.x around e2.y.
    /// Every exit after the swap calls TempChange again.
    /// </summary>
    public bool CanChange(Element e1, Element e2)
    {
        // This is the same array as desk.matrix, not a copy, so the scans see the temporary swap.
        Element[,] lstMatrix = desk.matrix;

        if (!isBesideEllements (e1, e2)) {
            return false;
        }

        TempChange (e1, e2);

        // The bound of the first dimension is used for both dimensions, which holds because
        // GenerateMatrix makes the matrix square.
        int upperBound = lstMatrix.GetUpperBound(0);
        // The window is clamped to the board: e1.x = 1 on an 8-wide board gives slots 0 to 4.
        int clampFrom = Mathf.Clamp(e1.x - 3, 0, upperBound);
        int clampTo = Mathf.Clamp(e1.x + 3, 0, upperBound);

        int checker = 0;

        // checker counts consecutive matching cells and restarts at 0 on a mismatch or an empty
        // slot. Reaching 3 means a run of three somewhere in the window.
        for (int i = clampFrom; i <= clampTo; i++) {
            if (lstMatrix[i, e2.y] != null && lstMatrix[i, e2.y].elementName == e2.elementName) {
                checker++;
            } else {
                checker = 0;
            }
            if (checker > 2) {
                // Undoes the trial swap before reporting success.
                TempChange (e1, e2);
                return true;
            }
        }

        int clampFrom2 = Mathf.Clamp(e1.y - 3, 0, upperBound);
        int clampTo2 = Mathf.Clamp(e1.y + 3, 0, upperBound);

        checker = 0;
        for (int i = clampFrom2; i <= clampTo2; i++) {
            if (lstMatrix[e2.x, i] != null && lstMatrix[e2.x, i].elementName == e2.elementName) {
                checker++;
            } else {
                checker = 0;
            }
            if (checker > 2) {
                TempChange (e1, e2);
                return true;
            }
        }

        // The same scans with the roles reversed, looking for e1's name around e2's position.
        clampFrom = Mathf.Clamp(e2.x - 3, 0, upperBound);
        clampTo = Mathf.Clamp(e2.x + 3, 0, upperBound);

        checker = 0;

        for (int i = clampFrom; i <= clampTo; i++) {
            if (lstMatrix[i, e1.y] != null && lstMatrix[i, e1.y].elementName == e1.elementName) {
                checker++;
            } else {
                checker = 0;
            }
            if (checker > 2) {
                TempChange (e1, e2);
                return true;
            }
        }

        clampFrom2 = Mathf.Clamp(e2.y - 3, 0, upperBound);
        clampTo2 = Mathf.Clamp(e2.y + 3, 0, upperBound);

        checker = 0;

        for (int i = clampFrom2; i <= clampTo2; i++) {
            if (lstMatrix[e1.x, i] != null && lstMatrix[e1.x, i].elementName == e1.elementName) {
                checker++;
            } else {
                checker = 0;
            }
            if (checker > 2) {
                TempChange (e1, e2);
                return true;
            }
        }

        // No scan found a run, so the swap is restored and failure is reported.
        TempChange (e1, e2);
        return false;
    }

    /// <summary>
    /// Commits a swap. It animates e1 from where it is drawn to e2's cell, and e2 from its cell to
    /// e1's cell, over 0.3 seconds each, then swaps their coordinates and matrix slots. Only e1's
    /// tween carries OnEndChange.
    /// </summary>
    public void Change(Element e1, Element e2, Action OnEndChange)
    {
        // Drops any scale tween, such as the loop from AddLoopScale, and restores cellSize so both
        // elements move at full size.
        e1.ResetScale();
        e2.ResetScale();

        // Cell positions are read before TempChange, while e1.x/e1.y and e2.x/e2.y still name the
        // original slots.
        Vector3 oldPos = desk.GetCellPosition(e1.x, e1.y);
        Vector3 newPos = e1.position;
        Vector3 oldPos2 = desk.GetCellPosition(e2.x, e2.y);

        e1.tweenPosition = MatchTweener.Begin (newPos, oldPos2, 0.3f, OnEndChange);
        e1.tweenPosition.from_bkp = oldPos;
        e2.tweenPosition = MatchTweener.Begin (oldPos2, oldPos, 0.3f, null);

        // Swapping the logical coordinates last keeps the positions above correct. Afterwards the
        // matrix already reflects the move while the tweens are still running.
        TempChange (e1, e2);

    }

    /// <summary>
    /// Animates the same pair with BeginPinPong tweens but never calls TempChange, so the matrix
    /// and coordinates stay unchanged. Unlike Change, it also leaves scale tweens alone.
    /// </summary>
    public void PinPongChange(Element e1, Element e2, Action OnEndChange)
    {
        Vector3 oldPos = desk.GetCellPosition(e1.x, e1.y);
        Vector3 newPos = e1.position;
        Vector3 oldPos2 = desk.GetCellPosition(e2.x, e2.y);

        e1.tweenPosition = MatchTweener.BeginPinPong (newPos, oldPos2, 0.3f, OnEndChange);
        e1.tweenPosition.from_bkp = oldPos;
        e2.tweenPosition = MatchTweener.BeginPinPong (oldPos2, oldPos, 0.3f, null);
    }

    /// <summary>
    /// Finds every run of three or more equal names along each line in both dimensions, marks their
    /// elements isChecked, starts their shrink tweens, scores them, and returns whether any run
    /// existed. The two directions are collected separately, so an element where two runs cross
    /// appears in two lists, and CalcScore merges those.
    /// </summary>
    public bool CheckWon(Action OnEndDelete)
    {
        bool won = false;

        List<List<Element>> lstAll = new List<List<Element>>();

        Element[,] lstMatrix = desk.matrix;
        int upperBound = lstMatrix.GetUpperBound(0);

        for (int i = 0; i <= upperBound; i++) {
            int lineChecker = 0;
            List<Element> lstTmp = new List<Element>();
            // Compares each slot with the next along the second index. lineChecker counts equal
            // neighbouring pairs, so 2 pairs means 3 elements: names A A A B give pairs at j = 0
            // and 1 and a list of three, and the break at j = 2 saves that list.
            for (int j = 0; j < upperBound; j++) {
                // An empty slot breaks a run.
                if (lstMatrix [i, j] != null && lstMatrix [i, j + 1] != null && lstMatrix [i, j].elementName == lstMatrix [i, j + 1].elementName) {
                    // The first pair adds both elements and later pairs add only the new one, so
                    // each element appears once per run.
                    if (!lstTmp.Contains (lstMatrix [i, j]))
                        lstTmp.Add (lstMatrix [i, j]);
                    lstTmp.Add (lstMatrix [i, j + 1]);
                    lineChecker++;
                } else {
                    if (lineChecker >= 2) {

                        lstAll.Add (lstTmp);
                    }
                    lstTmp = new List<Element>();
                    lineChecker = 0;
                }
            }
            // A run that reaches the last slot has no break after it, so it is saved here.
            if (lineChecker >= 2) {
                lstAll.Add (lstTmp);
            }
        }

        // The same detection along the first index, with the roles of i and j swapped.
        for (int i = 0; i <= upperBound; i++) {
            int lineChecker = 0;
            List<Element> lstTmp = new List<Element>();
            for (int j = 0; j < upperBound; j++) {
                if (lstMatrix [j, i] != null && lstMatrix [j + 1, i] != null && lstMatrix [j, i].elementName == lstMatrix [j + 1, i].elementName) {
                    if (!lstTmp.Contains (lstMatrix [j, i]))
                        lstTmp.Add (lstMatrix [j, i]);
                    lstTmp.Add (lstMatrix [j + 1, i]);
                    lineChecker++;
                } else {
                    if (lineChecker >= 2) {

                        lstAll.Add (lstTmp);
                    }
                    lstTmp = new List<Element>();
                    lineChecker = 0;
                }
            }
            if (lineChecker >= 2) {
                lstAll.Add (lstTmp);
            }
        }

        lstAll.ForEach (gel => {
            gel.ForEach(ge => ge.isChecked = true);
        });


        // No match resets the multiplier, so the next scoring starts again at level 1.
        if (lstAll.Count == 0) {
            desk.level = 1;
        } else {
            won = true;
        }

        // Called even when nothing matched. In that case no element is checked, no tween is made
        // and OnEndDelete is never invoked.
        ScaleToZeroWonElements(OnEndDelete);

        CalcScore (lstAll);
        if (!won) {
            // Runs only when no run was found, to see whether any swap could still score.
            CheckPossibleChanges();
        }
        return won;
    }

    /// <summary>
    /// Starts a 0.2 second shrink from cellSize to zero on every element marked isChecked. The
    /// first one found, scanning by first index and then second, gets OnEndDelete and the rest get
    /// none, so the callback fires once.
    /// </summary>
    public void ScaleToZeroWonElements(Action OnEndDelete)
    {
        bool needDelegate = true;
        var lstMatrix = desk.matrix;
        int upperBound = lstMatrix.GetUpperBound(0);

        for (int i = 0; i <= upperBound; i++)
        {
            for (int j = 0; j <= upperBound; j++)
            {
                if (lstMatrix[i, j] != null && lstMatrix[i, j].isChecked) {
                    lstMatrix[i, j].tweenScale = MatchTweener.Begin(desk.cellSize, Vector3.zero, 0.2f, needDelegate ? OnEndDelete : null);
                    needDelegate = false;
                }
            }
        }
    }

    /// <summary>
    /// Tries every pair of neighbours along each dimension, in both argument orders, with
    /// CanChange, and stops at the first swap that would score. Only if none exists does it call
    /// desk.OnNoMoreChanges.
    /// </summary>
    public void CheckPossibleChanges()
    {
        Element[,] lstMatrix = desk.matrix;

        int upperBound = lstMatrix.GetUpperBound(0);

        for (int i = 0; i <= upperBound; i++) {
            for (int j = 0; j < upperBound; j++) {
                if (CanChange (lstMatrix [i, j], lstMatrix [i, j + 1])) {
                    return;
                } else if (CanChange (lstMatrix [i, j + 1], lstMatrix [i, j])) {
                    return;
                }
            }
        }

        for (int i = 0; i <= upperBound; i++) {
            for (int j = 0; j < upperBound; j++) {
                if (CanChange (lstMatrix [j, i], lstMatrix [j + 1, i])) {
                    return;
                } else if (CanChange (lstMatrix [j + 1, i], lstMatrix [j, i])) {
                    return;
                }
            }
        }

        desk.OnNoMoreChanges();
    }

    /// <summary>
    /// Removes every element marked isChecked: its scale tween is dropped, desk.RemoveFromList is
    /// called with it, and its slot is set to null, leaving the holes GenerateNewItems fills. It
    /// must follow CheckWon, which sets the marks.
    /// </summary>
    public void DelWonElements()
    {
        Element[,] lstMatrix = desk.matrix;

        int upperBound = lstMatrix.GetUpperBound(0);

        for (int i = 0; i <= upperBound; i++)
        {
            for (int j = 0; j <= upperBound; j++)
            {
                if (lstMatrix[i, j] != null && lstMatrix[i, j].isChecked)
                {
                    lstMatrix[i, j].tweenScale = null;
                    desk.RemoveFromList(lstMatrix[i, j]);
                    desk.matrix[i, j] = null;
                }
            }
        }

        SoundManager.PlayFX("cut_4_nojny");
    }

    /// <summary>
    /// Applies gravity and refills. In each column (fixed first index), elements slide toward index
    /// 0 over the empty slots below them, and as many new elements as there were holes are created
    /// above the board and tweened into the top slots. Only the first new element created in the
    /// whole call carries OnGenereateFinish, so with no holes the callback is never invoked.
    /// </summary>
    public bool GenerateNewItems(Action OnGenereateFinish)
    {
        bool generated = false;
        bool needDelegate = true;

        Element[,] lstMatrix = desk.matrix;

        for (int i = 0; i < desk.size; i++) {
            // k is the number of empty slots met so far in this column, which is exactly how far
            // the current element must drop.
            int k = 0;
            for (int j = 0; j < desk.size; j++) {
                if (lstMatrix[i,j] == null)
                    k++;
                else if (k > 0) {
                    // Example: with slots 2 and 3 empty, k = 2, so the element at 4 moves to 2 and
                    // the one at 5 moves to 3, each with y reduced by 2.
                    lstMatrix[i,j].y -= k;
                    lstMatrix[i,j-k] = lstMatrix[i,j];
                    lstMatrix[i,j] = null;
                    lstMatrix[i,j-k].tweenPosition = MatchTweener.Begin(desk.GetCellPosition(i, j), desk.GetCellPosition(i, j - k), 0.2f, null);
                    generated = true;
                }
            }
            // After compaction, the k empty slots are exactly the top ones, size - k to size - 1.
            if (k > 0) {

                float time = 0.2f;
                if ( k == 6 ) {
                    time = 0.4f;
                }

                // New elements start k rows above their targets. With size 8 and k = 2, j = 2 goes
                // from cell 8 to cell 6 and j = 1 goes from cell 9 to cell 7, so they keep their
                // order while falling in.
                for (int j = k; j > 0; j--) {
                    Vector3 pos = desk.GetCellPosition (i, desk.size + k - j);
                    Vector3 newPos = desk.GetCellPosition (i, desk.size - j);
                    // New sprites skip CheckSpriteOnGenerate, so refills can form runs that the
                    // next CheckWon will find.
                    var element = new Element (GenerateSprite (), pos, (Vector3)desk.cellSize, desk.atlas, desk);
                    element.tweenPosition = MatchTweener.Begin (pos, newPos, time, needDelegate ? OnGenereateFinish : null);
                    needDelegate = false;
                    desk.Add (element, i, desk.size - j);
                }
            }
        }

        // True only if an existing element slid down. If the holes in every column were all at the
        // top, new elements are still made but the result is false.
        return generated;
    }

    /// <summary>
    /// Picks a random name by index. Random.Range with ints excludes its upper bound, so with eight
    /// names rindex is 0 to 5, each with a chance of one in six. Indexes 4 and 5 (mark_01_1,
    /// mark_12_1) move up by two, to mark_01 or mark_12, with a 20 in 100 chance. So each ordinary
    /// symbol comes up with probability 1/6, mark_01_1 with 1/6 × 0.8 and mark_01 with 1/6 × 0.2,
    /// and likewise for the mark_12 pair.
    /// </summary>
    private UIAtlas.Sprite GenerateSprite()
    {
        int rindex = UnityEngine.Random.Range (0, itemsList.Count-2);

        if (rindex >= itemsList.Count - 4) { 
            int rand = UnityEngine.Random.Range (0, 100);
            if (rand < 20) {
                rindex+=2; 
            }
        }

        string spriteName = itemsList[rindex];
        return desk.atlas.GetSprite(spriteName);
    }

    /// <summary>
    /// Returns the neighbour in the dominant direction of the drag: positive x gives the next first
    /// index, and positive y gives the next second index. A drag with equal absolute x and y, a
    /// zero drag, or one pointing off the board returns null.
    /// </summary>
    public Element GetEllementOnDragDirection(Element selected, Vector2 deltaDrag)
    {
        var cellX = selected.x;
        var cellY = selected.y;

        // right
        if (deltaDrag.x > 0 && Mathf.Abs(deltaDrag.x) > Mathf.Abs(deltaDrag.y) && cellX < (desk.size - 1)) {
            return desk.matrix [cellX + 1, cellY];
        }
        // left
        else if (deltaDrag.x < 0 && Mathf.Abs(deltaDrag.x) > Mathf.Abs(deltaDrag.y) && cellX > 0) {
            return desk.matrix [cellX - 1, cellY];
        }
        // up
        if (deltaDrag.y > 0 && Mathf.Abs(deltaDrag.y) > Mathf.Abs(deltaDrag.x) && cellY < (desk.size - 1)) {
            return desk.matrix [cellX, cellY + 1];
        }
        // down
        else if (deltaDrag.y < 0 && Mathf.Abs(deltaDrag.y) > Mathf.Abs(deltaDrag.x) && cellY > 0) {
            return desk.matrix [cellX, cellY - 1];
        }

        return null;
    }

    /// <summary>
    /// Merges lists that share an element into one group, then scores the groups largest first.
    /// Each group scores round((n - 2)^1.5) × UIDesk.scoreCoef × 3 × betCoeff, truncated to an int
    /// and at least 1, then multiplied by desk.level, which rises by one after each group.
    /// </summary>
    public void CalcScore(List<List<Element>> lstAll)
    {
        List<List<Element>> resList = new List<List<Element>>();
        bool changed = true;

        // Repeats full passes until one pass merges nothing, because a merged list can overlap
        // lists compared before it. Merged-away lists are set to null rather than removed, so
        // indices stay valid during the loops.
        while (changed) {
            changed = false;
            for (int i = lstAll.Count - 1; i >= 0; i--) {
                if (lstAll [i] != null) {
                    for (int j = lstAll.Count - 1; j >= 0; j--) {
                        if (lstAll [j] != null && i != j) {
                            if (CompareLists (lstAll [i], lstAll [j])) {

                                List<Element> newList = new List<Element> ();
                                foreach (var item in lstAll[i]) {
                                    if (!newList.Contains (item))
                                        newList.Add (item);
                                }
                                foreach (var item in lstAll[j]) {
                                    if (!newList.Contains (item))
                                        newList.Add (item);
                                }

                                lstAll [i] = newList;
                                lstAll [j] = null;
                                changed = true;
                            }
                        }
                    }
                }
            }
        }

        foreach (var list in lstAll) {
            if (list != null) {
                if (list.Count > 0)
                    resList.Add (list);
            }
        }

        // Sorted descending by size, so the biggest group gets the lowest level multiplier of this
        // call.
        if (resList.Count > 1) {
            resList.Sort (delegate(List<Element> l1 , List<Element> l2) {
                return l2.Count.CompareTo (l1.Count);
            });
        }

        foreach (var list in resList) {
            // Example with scoreCoef 1 and betCoeff 2: a group of 5 gives round(3^1.5) =
            // round(5.196) = 5, times 3 times 2 = 30. At level 2 that scores 60, and level becomes
            // 3. A group of 3 gives 1^1.5 = 1.
            var score = (int)(Mathf.Round (Mathf.Pow (list.Count - 2, 1.5f)) * (UIDesk.scoreCoef * 3f) * betCoeff);
            score = Mathf.Max (1, score) * desk.level;
            desk.level++;

            AddScoreLabel (list, score);

            desk.score += score;
        }
    }

    private void AddScoreLabel(List<Element> lst, int scor)
    {
        Element toCoor = GetBetCoordinates(lst);
        desk.AddScoreLabel(toCoor, scor);
    }

    /// <summary>
    /// Chooses the element where the score label goes: an element that CompareLists flagged as
    /// shared by crossing runs, if there is one, otherwise the middle element at index floor(n /
    /// 2), so a run of 4 uses index 2.
    /// </summary>
    private Element GetBetCoordinates(List<Element> lst)
    {
        foreach (Element obj in lst) {
            if (obj.isCenterScore) {
                return obj;
            }
        }
        int cent = (int)Mathf.Floor(lst.Count / 2f);
        return lst[cent];
    }


    /// <summary>
    /// True when any element is in both lists. As a side effect, the first shared element found is
    /// flagged isCenterScore, which GetBetCoordinates later uses.
    /// </summary>
    private bool CompareLists(List<Element> list1, List<Element> list2)
    {
        if (list1 == null || list2 == null)
            return false;
        
        foreach (var item1 in list1) {
            foreach (var item2 in list2) {
                if (item1 == item2) {
                    item1.isCenterScore = true;
                    return true;
                }
            }
        }
        return false;
    }

}
