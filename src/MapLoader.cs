/*
 * Builds a level from a Tiled TMX map stored as a text resource, under the name saved in
 * PlayerPrefs "map". Start first cuts every tileset image into template sprite objects, kept in a
 * list indexed by gid minus one. It then places a copy of the matching template, with a box
 * collider, for each non-zero gid cell of every data layer. These copies become children of this
 * object, whose static body and composite collider merge their shapes. Enemies and teleport
 * triggers come from the first object group. The templates are destroyed at the end, so the
 * tileset pass must run before the layer pass.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

public class MapLoader : MonoBehaviour {
    /// <summary>
    /// Used only when PlayerPrefs has no "map" key yet; names a TextAsset under Resources/Smap.
    /// </summary>
    public string _mapName;

    XmlDocument map;
    //nombre de block sur la hauteur et la largeur du terrain
    public int height, width;
    //taille d'un block en pixel d'image
    public int tileHeight, tileWidth;
    //nombre de block sur la hauteur et la largeur du tileset
    public int tilesetWidth, tilesetHeight;

	
    /// <summary>
    /// Pixels per world unit: every pixel position and size here is divided by it, and
    /// Sprite.Create gets the same value, so a 32-pixel tile is 1.6 units wide and adjacent tiles
    /// touch.
    /// </summary>
    public float pixelToUnit = 20f;
    /// <summary>
    /// Template tile objects indexed by gid minus one, with null slots before a tileset's firstgid;
    /// emptied and destroyed at the end of Start.
    /// </summary>
    List<GameObject> tileset;
    XmlNodeList _gidMap;
    /// <summary>
    /// Cell index inside the current data layer, reset for each layer.
    /// </summary>
    int _i = 0;
    List<Texture2D> tilesetTextures;

    /// <summary>
    /// One entry per sliced tile in slicing order, holding that tile's custom properties or null.
    /// </summary>
    List<Dictionary<string, string>> propertiesList;

    public GameObject crawlerPrefab;
    public GameObject screwerPrefab;
    public GameObject bossPrefab;
    public bool reset;

    // Use this for initialization
    void Start () {
        // Reset wipes every saved pref, including map and arrival position. "map" is then seeded
        // only if absent, so a map written by Teleport.ChangeMap wins over _mapName on reload.
        if(reset) PlayerPrefs.DeleteAll();
        if(!PlayerPrefs.HasKey("map")) PlayerPrefs.SetString("map", _mapName);
        propertiesList = new List<Dictionary<string, string>>();
        System.DateTime date = System.DateTime.Now;
        //On recupere le dossier
        TextAsset TexteMap = (TextAsset)Resources.Load("Smap/" +PlayerPrefs.GetString("map"));
        //On recupere le fichier xml ici tmx
        map = new XmlDocument();
        Debug.Log(PlayerPrefs.GetString("map"));
        //On charge le fichier
		map.LoadXml(TexteMap.text);
        //On charge l'element map du tmx
        XmlNode mapXmlNode = map.GetElementsByTagName("map").Item(0);
        // Map width and height are counted in tiles, tilewidth and tileheight in pixels.
        width = int.Parse(mapXmlNode.Attributes["width"].Value);
        height = int.Parse(mapXmlNode.Attributes["height"].Value);
        tileWidth = int.Parse(mapXmlNode.Attributes["tilewidth"].Value);
        tileHeight = int.Parse(mapXmlNode.Attributes["tileheight"].Value);

        tilesetTextures = new List<Texture2D>();
        tileset = new List<GameObject>();
        //on charge chaque tileset
        for (int t = 0; map.GetElementsByTagName("tileset").Item(t) != null; t++)
        {
            mapXmlNode = map.GetElementsByTagName("tileset").Item(t);
            // The tileset's first child is read as its image element: width and height in pixels,
            // and source with everything after its first dot removed, since Resources.Load takes
            // names without extension.
            mapXmlNode = mapXmlNode.FirstChild;
            //On enregistre les dimensions du tileset en taille d'image
            tilesetWidth = int.Parse(mapXmlNode.Attributes["width"].Value);
            tilesetHeight = int.Parse(mapXmlNode.Attributes["height"].Value);
            //On charge la texture
            //On recupere le fichier image declaré dans le tileset
            tilesetTextures.Add(Resources.Load("Smap/" + mapXmlNode.Attributes["source"].Value.Split('.')[0]) as Texture2D);
            //configuration du filtre de format d'image
            tilesetTextures[t].filterMode = FilterMode.Point;
            tilesetTextures[t].wrapMode = TextureWrapMode.Clamp;
            tilesetTextures[t].mipMapBias = 0f;
            // Pads with nulls so this tileset's first tile lands at index firstgid minus one; with
            // firstgid 65 the list is filled up to 64 entries first.
            while (tileset.Count < int.Parse(map.GetElementsByTagName("tileset").Item(t).Attributes["firstgid"].Value) - 1)
            {
                tileset.Add(null);
            }
            //on recupere le tileset courant
            mapXmlNode = map.GetElementsByTagName("tileset").Item(t);
            // Local tile id inside this tileset, matched against the id attribute of its tile
            // elements.
            int tempCompteurTileset = 0;
            //pour chaque ligne de block
            //pour chaque block de la ligne
            for (int heightTileset = tilesetHeight - tileHeight; heightTileset >= 0; heightTileset -= tileHeight)
            {
                // Rows go from the top of the image downward because Texture2D pixel rows start at
                // the bottom. A 64-pixel-high image with 32-pixel tiles reads y=32 then y=0, so
                // ids run left to right, top to bottom.
                for (int widthTileset = 0; widthTileset < tilesetWidth; widthTileset +=  tileWidth)
                {
                    //On crée une texture pour chaque tile
                    Texture2D tempTexture = new Texture2D(tileWidth,  tileHeight, TextureFormat.ARGB32, false);
                    //configuration du filtre de format d'image
                    tempTexture.filterMode = FilterMode.Point;
                    tempTexture.wrapMode = TextureWrapMode.Clamp;
                    tempTexture.mipMapBias = 0f;
                    // Copies one tile-sized block out of the tileset texture; Apply uploads it
                    // before the sprite is made.
                    tempTexture.SetPixels(0, 0, tileWidth, tileHeight, tilesetTextures[t].GetPixels(widthTileset, heightTileset, tileWidth, tileHeight));
                    tempTexture.Apply();
                    GameObject tempObj = new GameObject();
                    tempObj.AddComponent<SpriteRenderer>();
                    //on importe dans le GameObject la texture du bloc que l'on crée à partir de sa position et de sa taille
                    tempObj.GetComponent<SpriteRenderer>().sprite = Sprite.Create(tempTexture, new Rect(0, 0, tileWidth, tileHeight), new Vector2(0.5f, 0.5f), pixelToUnit);
                    tempObj.isStatic = true;
                    // Placeholder kept in step with the tile just made, replaced below if a
                    // matching tile element carries properties.
                    propertiesList.Add(null);

                    foreach (XmlNode node in mapXmlNode.ChildNodes)
                    {
                        // The id attribute is compared as text with the local counter; the guard
                        // skips children such as the image element that have no id.
                        if ((node.Attributes["id"] != null) && node.Attributes["id"].Value == "" + tempCompteurTileset)
                        {
                            Debug.Log("ok");
                            // Only a tile element whose first child is "properties" fills the
                            // dictionary, one name/value pair per property.
                            if (node.FirstChild.Name == "properties")
                            {
                                propertiesList[propertiesList.Count - 1] = new Dictionary<string, string>();
                                foreach (XmlNode prop in node.FirstChild.ChildNodes)
                                {
                                    propertiesList[propertiesList.Count - 1][prop.Attributes["name"].Value] = prop.Attributes["value"].Value;
                                }
                            }
                        }
                    }

                    tileset.Add(tempObj);
                    tempCompteurTileset++;
                }
            }
        }
        

        // The static body is added first so its type can be set; tile colliders flagged
        // usedByComposite are then merged by the composite collider into one shape on layer
        // "decor".
        gameObject.AddComponent<Rigidbody2D>();
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        gameObject.AddComponent<CompositeCollider2D>();
        gameObject.layer = LayerMask.NameToLayer("decor");
        //on parcours les layers
        for (int r = 0; r < map.GetElementsByTagName("data").Count; r++)
        {
            //on recupere le layer courant sous forme de XmlNode
            mapXmlNode = map.GetElementsByTagName("data").Item(r);
            //on recupere les attribus "data" du layer
            _gidMap = mapXmlNode.ChildNodes;
            // Reset per layer so gids and positions restart at the first cell of each data
            // element.
            _i = 0;
            //on recupere le nombre de block du layer
            int DataLength = mapXmlNode.ChildNodes.Count;
            //on charge la camera principal du jeu
            Camera cam = Camera.main;
            cam.gameObject.GetComponent<CameraFollow>().minX = 0;
            cam.gameObject.GetComponent<CameraFollow>().minY = 0;
            // Bounds are the positions of the last column and the top row. With width 10, 50
            // cells, 32-pixel tiles and pixelToUnit 20, maxX is 9*32/20=14.4 and maxY is
            // 4*32/20=6.4. Each layer overwrites them.
            cam.gameObject.GetComponent<CameraFollow>().maxX = ((DataLength - 1) % width) * tileWidth / pixelToUnit;
            cam.gameObject.GetComponent<CameraFollow>().maxY = ((_gidMap.Count - 1) / width) * tileHeight / pixelToUnit;
            cam.gameObject.GetComponent<CameraFollow>().CalcBounds();
            //on parcour le nombre de block du layer
            while (_i < DataLength)
            {
                //On zgarde si le block est null
                if (_gidMap[_i].Attributes["gid"].Value != "0")
                {
                    // A gid of g copies tileset[g-1]; gid 0 means an empty cell.
                    GameObject tempObj = GameObject.Instantiate(tileset[int.Parse(_gidMap[_i].Attributes["gid"].Value) - 1]);
                    // TMX cells run top row first, so the row is flipped. With 50 cells and width
                    // 10, cell 0 gets y=(49/10)*32/20=6.4 and cell 49 gets x=14.4, y=0.
                    tempObj.transform.position = new Vector3((_i % width)* tileWidth/pixelToUnit, ((_gidMap.Count - 1 - _i) / width)* tileHeight /pixelToUnit, 0);
                    tempObj.transform.parent = transform;
                    tempObj.name = "Block_" + _i;
                    tempObj.AddComponent<BoxCollider2D>();
                    tempObj.GetComponent<BoxCollider2D>().size = new Vector2(0.81f, 0.81f);
                    tempObj.GetComponent<BoxCollider2D>().usedByComposite = true;
                    tempObj.layer = LayerMask.NameToLayer("decor");
                }
                _i++;
            }
        }

        if(_i < 0)
            Destroy(this);

        // Only the first object group is read; each object's type attribute picks what gets
        // spawned.
        mapXmlNode = map.GetElementsByTagName("objectgroup").Item(0);
        
        Dictionary<string, GameObject> spawn = new Dictionary<string, GameObject>();

        if (mapXmlNode != null)
        {
            for (int i = 0; i < mapXmlNode.ChildNodes.Count; i++)
            {
                if(mapXmlNode.ChildNodes[i].Attributes["type"].Value == "crawler")
                {
                    Debug.Log(tileHeight);
                    // Tiled y grows downward from the map top, so y is flipped against the map
                    // height in pixels. With height 5, 32-pixel tiles and y=64, the result is
                    // (160-64-32)/20=3.2.
                    Instantiate(crawlerPrefab, new Vector3(float.Parse(mapXmlNode.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture) / pixelToUnit, (height * tileHeight - float.Parse(mapXmlNode.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture) - tileHeight) / pixelToUnit, 0f), Quaternion.identity);
                }
                if (mapXmlNode.ChildNodes[i].Attributes["type"].Value == "screwer")
                {
                    Instantiate(screwerPrefab, new Vector3(float.Parse(mapXmlNode.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture) / pixelToUnit, (height * tileHeight - float.Parse(mapXmlNode.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture) - tileHeight) / pixelToUnit, 0f), Quaternion.identity);
                }
                if (mapXmlNode.ChildNodes[i].Attributes["type"].Value == "boss")
                {
                    Instantiate(bossPrefab, new Vector3(float.Parse(mapXmlNode.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture) / pixelToUnit, (height * tileHeight - float.Parse(mapXmlNode.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture) - tileHeight) / pixelToUnit, 0f), Quaternion.identity);
                }
                
                if (mapXmlNode.ChildNodes[i].Attributes["type"].Value == "teleport")
                {
                    GameObject tp = new GameObject();
                    // The trigger sits a quarter of the object width right of its left edge, and
                    // vertically at the centre of the object rectangle after the y flip.
                    tp.transform.position = new Vector3(float.Parse(mapXmlNode.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture) / pixelToUnit + float.Parse(mapXmlNode.ChildNodes[i].Attributes["width"].Value, CultureInfo.InvariantCulture) / pixelToUnit / 4, (height * tileHeight - float.Parse(mapXmlNode.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture)) / pixelToUnit - float.Parse(mapXmlNode.ChildNodes[i].Attributes["height"].Value, CultureInfo.InvariantCulture) / 2 / pixelToUnit, 0f);
                    float xtotp = 0;
                    float ytotp = 0;
                    // The object's first child is read as its property list.
                    for (int j = 0; j < mapXmlNode.ChildNodes[i].FirstChild.ChildNodes.Count; j++)
                    {
                        XmlNode prop = mapXmlNode.ChildNodes[i].FirstChild.ChildNodes[j];
                        if(prop.Attributes["name"].Value == "xtotp")
                        {
                            // The xtotp property is a pixel value, converted to world units.
                            xtotp = int.Parse(prop.Attributes["value"].Value) / pixelToUnit;
                        }
                        if (prop.Attributes["name"].Value == "ytotp")
                        {
                            // ytotp is flipped like spawn positions; a result of 0 leaves the
                            // coordinate to be taken from the player in Teleport.ChangeMap.
                            ytotp = (height * tileHeight - int.Parse(prop.Attributes["value"].Value)) / pixelToUnit;
                        }
                    }
                    tp.name = "Teleport to " + mapXmlNode.ChildNodes[i].Attributes["name"].Value;
                    // Adds coordinates to the name only when they are non-zero.
                    tp.name += xtotp == 0 ? "" : " x : " + xtotp;
                    tp.name += ytotp == 0 ? "" : " y : " + ytotp;
                    // The trigger area matches the object's rectangle, converted to world units.
                    tp.AddComponent<BoxCollider2D>().size = new Vector2( float.Parse(mapXmlNode.ChildNodes[i].Attributes["width"].Value, CultureInfo.InvariantCulture) / pixelToUnit, float.Parse(mapXmlNode.ChildNodes[i].Attributes["height"].Value, CultureInfo.InvariantCulture) / pixelToUnit);
                    tp.GetComponent<BoxCollider2D>().isTrigger = true;
                    tp.AddComponent<Teleport>().mapname = mapXmlNode.ChildNodes[i].Attributes["name"].Value;
                    tp.GetComponent<Teleport>().xtotp = xtotp;
                    tp.GetComponent<Teleport>().ytotp = ytotp;

                }

            }
        }
        Debug.Log("generé en : " + (System.DateTime.Now - date).TotalSeconds + " seconds");

        //destruction des tiles
        while (tileset.Count > 0)
        {
            // Instantiated tiles are separate objects, so destroying the templates leaves the
            // placed level intact.
            Destroy(tileset[0]);
            tileset.Remove(tileset[0]);
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
