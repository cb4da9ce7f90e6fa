using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Import DragRigidbody2D.cs
/// jako komponentu pro libovolný objekt scény, který je typu Rigidbody2D.
/// Když je objekt oveřen stále funkční komponenta Collider2D objekt
/// je možné spárovat s ostatními objekty typu Collider2D na scéně nebo stávajícího v některém z InventorySlotů.
/// 1. Rigidbody2D Komponenta (spojka) v této komponentě musí být typu Dynamic aby bylo možné s DragRigidbody2D hýbat.
/// 2. V editoru by se v rozletu této komponenty měla objevit pomocná komponenta Drag Object.
/// </summary>
public class DragRigidbody2D : MonoBehaviour
{

    //Objekt na scéně bude mít stále funkčí svůj rigidbody
    //RigidBody vytvořený pomocí této komponenty bude jako potomek objektu kterého mám v úmyslu hýbat
    private Rigidbody2D rigidbody;
    //GameObject obsahující strukturu vytvořenou pomocí scriptu DragRigidbody2D
    private GameObject handleObject;
    private Entity handleEntity;
    //Komponenta tohoto script, skrytá v inspektoru ktere je možné dát BeginDrag a EndDrag
    [HideInInspector]
    public DragObject handle;
    //Jediná komponenta, která tvoří spojení handlerového rigidbody2D s mým objektem
    private SpringJoint2D springJoint;


    /// <summary>
    /// The rigidbody has to be fetched first, because createDragObject hands it to the spring
    /// joint.
    /// </summary>
    void Awake() {
        //Připravím si referenci pro rigidbody na mém objektu
        InitRigidBody();
        //Vytvořím dvojici GameObject - handler
        createDragObject();
    }

    /// <summary>
    /// Nalezne komponent rigidbody na objektu kam je
    /// persistent Entity listener uchycen
    /// a umístí do své lokální proměnné rigidbody
    /// </summary>
    public void InitRigidBody()
    {
        rigidbody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Metoda vytvoří konstrukci dvou objektů které tvoří následující hierarchii
    /// Rodičovský GameObject má jako 2. child v pořadí z pohledu GUI 
    /// </summary>
    private void createDragObject() {
        //Požadované složení je 
        // | Entity(rodič)
        // | Entity_dragger(potomek, child v hierarchii unity editoru)
        //Vytvoří se nový gameobject

        handleObject = new GameObject( name + "_dragger");
        //A dají se do konstruktu pro vytvoření Rigidbody
        //nastaví se parent - je to child
        handleObject.transform.SetParent(transform.parent,false);
        //Nastaví se editor pořadí na 2. místo
        handleObject.transform.SetSiblingIndex( transform.GetSiblingIndex() + 1);
        handleEntity = handleObject.AddComponent<Entity>();
        // The handle stays invisible but still receives drag events.
        handleEntity.SetAlpha(0);

        RectTransform rectTransform = GetComponent<RectTransform>();
        //nastaví se velikost
        handleEntity.rect.sizeDelta = rectTransform.sizeDelta;
        //More spravit zmeny v scale jen pro jistotu
        handleEntity.rect.localScale = rectTransform.localScale;
        handleEntity.rect.anchoredPosition = rectTransform.anchoredPosition;
        //Nastavení rotace, pokud by to bylo potřeba
        handleEntity.rect.rotation = transform.rotation;
        //Přidání Drag raycast targetu
        handle = handleObject.AddComponent < DragObject >();
        //Bez threshold lze hýbat o mírně nižší přesností
        handle.useDragThreshold = false;
        //Je to v aktualním prostředí krajně nažitečné, ale Composition može obsahovat více dragobjectu nebo bound objektů.
        //Přidání Listeneru na drag a end drag v tomto scriptu, který poté propojí rodičovský objekt a jeho child pomocí komponenty SpringJoint2D
        handle.onBeginDrag.AddListener((arg0 => onHandleBeginDrag()));
        handle.onEndDrag.AddListener((arg0 => onHandleEndDrag()));
        //Handle object musí obsahovat vlastní rigidbody
        Rigidbody2D handleRB = handleObject.AddComponent<Rigidbody2D>();
        // A kinematic handle follows the pointer directly, and the spring pulls the dynamic body
        // after it.
        handleRB.isKinematic = true; //Istype Rigidbody2D.BodyType.Kinematic;
        //Springjoint je jediná komponenta schopná propojit dvě RigidBody komponenty mezi sebou
        //v tomto případě to je handler rigidbody a rigidbody pžipojený na tomto scriptu
        springJoint = handleObject.AddComponent < SpringJoint2D >();
        //Anchor - bod ke ktrému se rigidbody na kterém je komponenta SljringJoint tiskne
        //Pokud je Anhchor jen každé strany objektu, bude se v některém z osy hýbat o nižší hodnotu
        springJoint.anchor = Vector3.zero;
        //Nastaveni sily odporu pružiny
        springJoint.dampingRatio = 1;
        //Nastavení hodnoty tuhosti pružiny
        springJoint.frequency = 2;
        //Nastavení maximální vzdálenosti, kterou je možné hrá překonat posunutím hadle
        springJoint.distance = 0;
        //Pokud není autoConfigureDistance nastaveno na false, distance nemá žádný význam
        springJoint.autoConfigureDistance = false;
        //Připojím k dalšího rigidbody2 svého rodiče
        springJoint.connectedBody = rigidbody;
        //Pokud je Joint prázdný hýbu s objektem
        springJoint.connectedBody = null;
        //a nakonec se tu hierarchie GUI mírně posune
        handleObject.transform.SetParent(transform, true);
    }

    /// <summary>
    /// Na začátku tahu http://wiki.unity3d.com/index.php/Draggable
    /// </summary>
    public void onHandleBeginDrag() {
        // The spring is connected before the handle moves into the parent, so the body is pulled
        // towards the pointer.
        springJoint.connectedBody = rigidbody;
        //I handler object se dostane do hierarchie rodička objektu na Scéně
        //Protože nastavím rozměry na handlru, bude se chovat tak, jakoby měl tahnout za sebe sama
        handleObject.transform.SetParent(transform.parent,false);
        //Nastavení rozměru handleru podle mého objektu
        handleEntity.rect.anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        handleEntity.rect.rotation = transform.rotation;
    }

    public void onHandleEndDrag() {
        // The spring is released first, so snapping the handle back does not pull on the body.
        springJoint.connectedBody = null;
        //I handler object se vrací k potomkovi rodiče mého objektu
        handleObject.transform.SetParent(transform, false);
        //Pozice bude nastavena na 0 jeho v rodiči = mém objektu který má taky 0
        handleEntity.rect.anchoredPosition = Vector2.zero;
        handleEntity.rect.rotation = Quaternion.identity;
    }

}
