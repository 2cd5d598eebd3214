/*
 * Shows one book, chosen from bookoptions, on a four-part animated book model and opens or closes
 * it to follow the held item. Start picks a book at random, or specific_book when that is set,
 * unless the book was already initialized. initialize copies the chosen bookDataScript's textures
 * onto the model and records the choice in the item's save data as "ranbook:name:id"; Restore
 * later splits that entry to rebuild the same book. Update plays the open and close animations and
 * counts the book as read the first time it opens.
 */
using UnityEngine;

public class bookScript : saveStateScript
{
    public Texture empty_page;
    public GameObject[] bookoptions;

    protected Animation anims;

    public bool open = false;

    private GameObject[] pages;

    protected bool bInit = false;
    protected bool bHasBeenRead = false;

    private bool animStateOpen;

    public int specific_book = -1;
    // Use this for initialization
    void Start()
    {
        base.Start();
        // Integer Random.Range excludes its upper bound, and the Min caps the index at Length - 1.
        int st = Mathf.Min(bookoptions.Length - 1, Random.Range(0, bookoptions.Length));
        if (specific_book >= 0) { st = specific_book; }
        // If Restore has already called initialize, bInit keeps Start from overriding the restored
        // choice with a new random one.
        if (!bInit)
        {
            initialize(st);
        }
    }

    protected void initialize(int book_id)
    {
        bInit = true;
        GameObject b = bookoptions[book_id];
        bookDataScript data = b.GetComponent<bookDataScript>();
        anims = transform.FindChild("anim").GetComponent<Animation>();
        // Indexes 0 and 3 are the cover parts and 1 and 2 the inner pages; materials 0 and 1 of
        // each part both get a texture, and the unused one gets empty_page.
        pages = new GameObject[4];
        pages[0] = anims.transform.FindChild("BookRoot/Bookbone1/SingleBook01-1").gameObject;
        pages[1] = anims.transform.FindChild("page01").gameObject;
        pages[2] = anims.transform.FindChild("page02").gameObject;
        pages[3] = anims.transform.FindChild("BookRoot/Bookbone2/SingleBook01-2").gameObject;
        //front cover
        pages[0].GetComponent<Renderer>().materials[0].mainTexture = data.cover;
        pages[0].GetComponent<Renderer>().materials[1].mainTexture = empty_page;
        pages[1].GetComponent<Renderer>().materials[0].mainTexture = empty_page;
        pages[1].GetComponent<Renderer>().materials[1].mainTexture = data.page_1;
        pages[2].GetComponent<Renderer>().materials[0].mainTexture = data.page_2;
        pages[2].GetComponent<Renderer>().materials[1].mainTexture = empty_page;
        //back cover
        pages[3].GetComponent<Renderer>().materials[0].mainTexture = data.backcover;
        pages[3].GetComponent<Renderer>().materials[1].mainTexture = empty_page;

        // The book looks up its item's save data and writes its choice only when no data was
        // assigned yet, which is the case when it was not restored.
        if (script == null)
        {
            script = findScript(gameObject.transform).data;

            // The match string ends with a colon so that only this object's entry matches; the
            // stored value appends the id, e.g. "ranbook:Book:2".
            string matchstr = "ranbook:" + gameObject.name + ":";
            if (script != null)
                script.setItem(matchstr, matchstr + book_id.ToString());
        }
    }

    public override void Restore(saveItemData dd)
    {
        // Setting script before initialize runs makes initialize skip rewriting the ranbook entry.
        script = dd;
        base.Restore(dd);
        string s = savestring("ranbook");	
		if (!string.IsNullOrEmpty(s) && s.Length > 5)
        {
            // Splitting "ranbook:Book:2" on ':' puts the id at index 2; this holds only while the
            // object name contains no colon.
            int id = System.Convert.ToInt32(s.Split(':')[2]);
            initialize(id);
        }
        else
        {
            Debug.Log("restoring " + gameObject.name + " to " + s);
            Debug.Log("Restore error: couldn't find save data in array of size: " + dd.itemdata.Count);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //if the object is being put down, make sure to close it
        if (!gameObject.GetComponent<itemScript>().attached) { open = false; }
        //transition to open state
        if (open && !animStateOpen)
        {
            anims.CrossFade("book_open");
            // BOOKS_READ rises once per book instance, on its first opening.
            if (!bHasBeenRead)
            {
                statKeeper.Instance.stats[statKeeper.TYPE.BOOKS_READ].number++;
                bHasBeenRead = true;
            }
        }
        //transition to close state
        if (!open && animStateOpen)
        {
            anims.CrossFade("book_close");
        }
        // animStateOpen keeps last frame's state, so each CrossFade starts only when open changes
        // rather than every frame.
        animStateOpen = open;
    }
}
