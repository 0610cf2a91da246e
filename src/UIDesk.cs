/*
 * Match-three board drawn as a single sprite: it keeps its elements in a list and in a grid,
 * rebuilds shared vertex, UV and colour lists from them and hands these to the UI through OnFill.
 * Taps and drags pick a cell and ask DeskController to swap. After a swap or a fresh fill,
 * CheckWon and OnEndDelete loop through deleting matches and generating new items until CheckWon
 * returns false. Score changes, scatter and wild pickups, running out of moves and the end of the
 * game are reported through events, and the collider's trigger flag is set when a move starts and
 * cleared when the board settles.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIDesk : UISprite {

    public event Action onIncrementS;
    public event Action onIncrementW;

    public event Action<int> onScoreChange;
    public event Action<Vector3, int> onAddScore;

    public event Action onNoMoreMoves;
    public event Action onGameOver;

    /// <summary>
    /// Vertex data for all elements; each element's Update can change it in place, and ReFill
    /// rebuilds it whole.
    /// </summary>
    public List<Vector3> m_verts = new List<Vector3>();
    List<Vector2> m_uvs = new List<Vector2>();
    List<Color> m_cols = new List<Color>();

    public Element selected;

    public int m_score = 0;

    /// <summary>
    /// Raises onScoreChange only when the value actually changes, so setting 0 on a board already
    /// at 0 raises nothing.
    /// </summary>
    public int score {
        get { return m_score; }
        set {
            if(m_score != value) {
                m_score = value;
                if(onScoreChange!=null)
                    onScoreChange(m_score);
            }
        }
    }


    List<Element> list = new List<Element>();
    public Element[,] matrix = new Element[7, 7];

    public int size = 7;
    public bool canTouch = true;
    public Vector2 cellSize = Vector2.one;
    public int level = 1;

    /// <summary>
    /// Starts true, so the board ignores input until StartGame.
    /// </summary>
    public bool gameOver = true;

    float mTime = 0.0f;
    float mActual = 0.0f;
    float mDelta = 0.0f;

    Transform trans;

    bool needRefill = false;
    float startTime;
    DateTime startSrvTime;

    public static bool isGame;

    public static float scoreCoef = 1;

    public BoxCollider boxCollider;

    DeskController controller;

    public static int width = 784;
    public static int height = 784;

    bool isPressed = false;
    Vector2 currentDragDelta = Vector2.zero;

    void Awake() {
		atlas=(UIAtlas)ResourcesDownloader.GetFromCache(ThemeManager.ThemeAtlasName);
        controller = new DeskController(this);
        trans = transform;
        boxCollider.isTrigger = true;
        // With 784 and 7, each cell is 112 units square.
        cellSize = new Vector2((float)width/(float)size, (float)height/(float)size);
    }

    // Use this for initialization
    void Start() {
    }

    public void StartGame() {
        score = 0;
        list.Clear();
        UpdateUVs( true );
        gameOver = false;
        controller.GenerateMatrix(OnGenereateFinish);
    }

    public Vector3 GetCellPosition(int x, int y) {
        // Cell (0,0) is centred at -392 + 56 = -336, so with 7 cells, cell (3,3) sits at the
        // origin.
        Vector2 center = new Vector2(-width * 0.5f, -height * 0.5f);
        center += cellSize * 0.5f;
        return new Vector3(center.x + cellSize.x * x, center.y + cellSize.y * y, 0);
    }

    [Obfuscation(Exclude = true)]
    public void OnPress(bool isPressed) {
        if(gameOver)
            return;
        currentDragDelta = Vector2.zero;
        if(!canTouch)
            return;
        this.isPressed = isPressed;
        if(!isPressed)
            return;

        Vector3 pos = trans.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos));

        // Inverse of GetCellPosition: a touch at x = 0 gives floor(0.5) + 3 = 3, the middle
        // column, and points off the board fall outside 0..size-1 and are dropped.
        int x = Mathf.FloorToInt(pos.x / cellSize.x + 0.5f) + size / 2;
        int y = Mathf.FloorToInt(pos.y / cellSize.y + 0.5f) + size / 2;

        if(x < 0 || x >= size || y < 0 || y >= size) {
            return;
        }

        // A first tap selects. A second tap either swaps, bounces an adjacent pair that cannot be
        // swapped, or moves the selection to the new cell.
        if(selected == null) {
            selected = matrix[x, y];
            selected.AddLoopScale();
        } else
            if(controller.CanChange(selected, matrix[x, y])) {
                selected.ResetScale();
                controller.Change(selected, matrix[x, y], OnEndChange);
                boxCollider.isTrigger = true;

                selected = null;
            } else {
                selected.ResetScale();
                if(controller.isBesideEllements(selected, matrix[x, y])) {
                    boxCollider.isTrigger = true;
                    controller.PinPongChange(selected, matrix[x, y], OnEndPinPong);
                    selected = null;
                    return;
                }
                selected = matrix[x, y];
                selected.AddLoopScale();
            }
    }

    [Obfuscation(Exclude = true)]
    public void OnDrag(Vector2 delta) {
        if(gameOver)
            return;

        if(!isPressed)
            return;

        currentDragDelta += delta;

        // Past 30 units of drag the press is ended, so one drag gives at most one move.
        if(currentDragDelta.magnitude > 30 && selected != null) {
            isPressed = false;
            Element targetEllement = controller.GetEllementOnDragDirection(selected, currentDragDelta);
            if(targetEllement != null) {
                selected.ResetScale();
                Element sel = selected;
                selected = null;
                if(controller.CanChange(sel, targetEllement)) {
                    controller.Change(sel, targetEllement, OnEndChange);
                    boxCollider.isTrigger = true;
                } else {
                    controller.PinPongChange(sel, targetEllement, OnEndPinPong);
                    boxCollider.isTrigger = true;
                }
            }
        }
    }

    void OnEndChange() {
        bool can = controller.CheckWon(OnEndDelete);
        // If the timer ran out while pieces moved, the end of the game is raised here once no
        // further matches follow.
        if(!can && gameOver && onGameOver != null)
            onGameOver();
    }

    void OnEndPinPong() {
        boxCollider.isTrigger = false;
        if(gameOver && onGameOver != null)
            onGameOver();
    }

    internal void RegenerateEx() {
        gameOver = false;
        controller.RegenerateMatrix(OnEndHide);
    }

    void OnEndHide() {
        // The grid is replaced and the list cleared before the controller fills a fresh board.
        matrix = new Element[size, size];
        list.Clear();
        needRefill = true;
        controller.GenerateMatrix(OnGenereateFinish);
    }


    void OnEndDelete() {
        controller.DelWonElements();
        
        controller.GenerateNewItems(OnGenereateFinish);
    }

    public void OnGenereateFinish() {
        // A true result continues through OnEndDelete and back here; the trigger flag is cleared
        // only when CheckWon returns false.
        bool can = controller.CheckWon(OnEndDelete);
        if(!can && gameOver && onGameOver != null)
            onGameOver();
        if(!can)
            boxCollider.isTrigger = false;
    }

    public void OnEndGameTimer() {
        gameOver = true;
    }

    public void OnNoMoreChanges() {
        // The 0 to 1 tween only serves as a one-second wait before onNoMoreMoves is raised.
        TweenValue tweenVal = TweenValue.Begin(gameObject, 1f, 1f);
        tweenVal.from = 0f;
        tweenVal.eventReceiver = this.gameObject;
        tweenVal.callWhenFinished = "OnEndWaitNoMore";
    }

    [Obfuscation(Exclude = true)]
    void OnEndWaitNoMore() {
        if(onNoMoreMoves != null)
            onNoMoreMoves();
    }


    void Update() {

        bool changes = false;
        if(needRefill) {
            ReFill();
            needRefill = false;
            changes = true;
        }

        float timeDelta = UpdateRealTimeDelta();

        // Reset each frame; any element's Update can clear it through the ref argument, so it
        // stays true only if none of them does.
        canTouch = true;

        for(int i = 0; i < list.Count; i++) if(list[i].Update(timeDelta, m_verts, ref canTouch)) changes = true;

        if(changes) {
            MarkAsChanged();
        }
    }

    void ReFill() {
        m_verts.Clear();
        m_uvs.Clear();
        m_cols.Clear();

        list.ForEach(ell => ell.Fill(m_verts, m_uvs, m_cols));
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) {
        // Copies the prepared lists into the UI buffers each time the widget is rebuilt.
        verts.AddRange(m_verts.ToArray());
        uvs.AddRange(m_uvs.ToArray());
        cols.AddRange(m_cols.ToArray());
    }

    public void Add(Element ell, int x, int y) {
        list.Add(ell);
        ell.x = x;
        ell.y = y;

        // needRefill makes the next Update rebuild the vertex lists and mark the widget as
        // changed.
        matrix[x, y] = ell;

        needRefill = true;
    }

    public void RemoveFromList(Element ell) {


        // Scatter and wild removals are counted here before the element leaves the list;
        // RemoveFromListEx removes without counting.
        if((ell.isScatter)) {
            if(onIncrementS!=null)
                onIncrementS();
        }

        if((ell.isWild)) {
            if(onIncrementW!=null)
                onIncrementW();
        }

        if(list.Contains(ell)) {
            list.Remove(ell);
        }
        needRefill = true;
    }

    public void RemoveFromListEx(Element ell) {
        if(list.Contains(ell)) {
            list.Remove(ell);
        }
        needRefill = true;
    }

    float UpdateRealTimeDelta() {
        float currentTime = Time.realtimeSinceStartup;
        float realDelta = currentTime - mTime;
        mActual += Mathf.Max(0f, realDelta);
        // Real time is used, so the board ignores the time scale; the delta is rounded to whole
        // milliseconds and the rest is carried, so 0.0167 s gives 0.017 and carries -0.0003 into
        // the next frame.
        mDelta = 0.001f * Mathf.Round(mActual * 1000f);
        mActual -= mDelta;
        mTime = currentTime;

        return mDelta;
    }

    public void AddScoreLabel(Element center, int scor) {
        if(onAddScore != null)
            onAddScore(center.position, scor);
    }


    public void AddNewItem() {

    }
}
