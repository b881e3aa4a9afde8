using UnityEngine;
using Selrivia.Events;

public class RalratecTestSceneInit : ViewBehaviour
{
    [SerializeField]
    RalratecActor _ralratecPrefab;

    [SerializeField]
    Mood _mood;

    RalratecActor _instance;


    void Awake()
    {
        HZViewEventBus.Instance.OnAllTilesSpawnedAndViewsInited.Subscribe(InstantiateRalratec);
        // This overwrites the serialized inspector value on every Awake, so the scene always
        // starts as CheeriePie.
        _mood = Mood.CheeriePie;
    }

    void Start()
    {
    }

    /// <summary>
    /// Editor changes to _mood reach the live Ralratec only after it has been instantiated.
    /// </summary>
    public void OnValidate()
    {
        if (_instance)
        {
            _instance.RalratecModel.Mood = _mood;
        }
    }

    protected override void Init()
    {
    }

    void Update()
    {
    }

    void InstantiateRalratec() // temp code
    {
        _instance = Instantiate(_ralratecPrefab);
        _instance.transform.position = new Vector3(0f, 0f, -8f);
        _instance.transform.rotation = Quaternion.AngleAxis(-90f, new Vector3(1f, 0f, 0f));
        // The world must already contain at least one Ralratec and one ground tile.
        _instance.RalratecModel = _context.WorldModel.Hemkas[0];
        _instance.RalratecModel.Ground = _context.WorldModel.GroundTiles[0];
        _instance.RalratecModel.Mood = _mood;
        // InitialGround is copied after Ground is set so both point to the same tile.
        _instance.RalratecModel.InitialGround = _instance.RalratecModel.Ground;
        _instance.SetupPathfinding(new System.Collections.Generic.HashSet<GroundModel>());
        _instance.SetContextAndInit(_context);
    }
}
