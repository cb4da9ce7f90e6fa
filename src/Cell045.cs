/*
 * A numbered, draggable piece in Puzzle045's row that carries its neighbour along when dragged.
 * Beginning a drag makes this body dynamic. If the puzzle finds a cell beside it, that neighbour
 * is parented under this one and its Rigidbody2D is removed, so the two move as a pair; a cell
 * with no neighbour has its drag ended at once. Ending the drag asks the puzzle to check the
 * solution, then frees the neighbour and gives it a fresh kinematic body.
 */
using UnityEngine;

public class Cell045 : Element
{
    public int number;
    public Puzzle045 puzzle;
    public AudioClip touchSound;

    public Cell045 Left { get { return puzzle.FindNearCell(this, true); } }
    public Cell045 Right { get { return puzzle.FindNearCell(this, false); } }
    public Rigidbody2D rigidbody2D;

    DragRigidbody2D dragger;
    bool checkSolution;
    public Cell045 bindedCell;

    public int posIndex;
    public bool placed = true;

    void Awake()
    {
        dragger = gameObject.AddComponent<DragRigidbody2D>();
        dragger.handle.onBeginDrag.AddListener((x) => { OnBeginDrag(); });
        dragger.handle.onEndDrag.AddListener((x) => { OnEndDrag(); });
        var audioSource = dragger.handle.gameObject.AddComponent<AudioSource>();
        audioSource.clip = touchSound;
        dragger.handle.gameObject.AddComponent<SoundTouchListener>();
        rigidbody2D.isKinematic = true;
    }

    void OnBeginDrag()
    {
        rigidbody2D.isKinematic = false;

        // The left neighbour wins when both exist.
        var near = Left ?? Right;
        if (near)
        {
            checkSolution = true;
            Bind(near);
        }
        else
        {
            checkSolution = false;
            dragger.handle.OnEndDrag(null);
        }
    }

    void OnEndDrag()
    {
        if (checkSolution)
        {
            checkSolution = false;
            puzzle.OnCellPlaced(this);
        }

        rigidbody2D.isKinematic = true;
        Unbind();
    }

    void Bind(Cell045 targetCell)
    {
        bindedCell = targetCell;
        bindedCell.DisableRigidbody();
        bindedCell.rect.SetParent(transform);

        var left = targetCell.rect.position.x - rect.position.x < 0;
        // Snaps the partner exactly 0.75 world units to the side it was already on, so a partner
        // slightly to the left ends up 0.75 to the left.
        bindedCell.worldPos = worldPos + new Vector3(left ? -0.75f : 0.75f, 0);
    }

    void Unbind()
    {
        if (bindedCell)
        {
            bindedCell.rect.SetParent(transform.parent);
            bindedCell.EnableRigidbody();
            bindedCell = null;
                
        }
    }

    /// <summary>
    /// A new body is added because DisableRigidbody destroyed the old one, and the dragger is
    /// re-initialised against it.
    /// </summary>
    public void EnableRigidbody()
    {
        rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
        SetParametersToRigidbody(rigidbody2D);
        rigidbody2D.isKinematic = true;
        dragger.InitRigidBody();
    }

    public void DisableRigidbody()
    {
        rigidbody2D = null;
        Destroy(GetComponent<Rigidbody2D>());
    }

    void SetParametersToRigidbody(Rigidbody2D target)
    {
        target.mass = 0.1f;
        target.gravityScale = 0;
        target.drag = 0f;
        target.angularDrag = 0f;
        target.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        target.freezeRotation = true;
    }   
}
