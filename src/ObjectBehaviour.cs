using UnityEngine;
using DG.Tweening;

public class ObjectBehaviour : MonoBehaviour
{
    public enum ObjectTypes
    {
        DECOR,
        STAR,
        MUD,
        ROCK
    }

    public ObjectTypes ObjectType;
    private Vector3 _originalScale;
    private Vector3 _originalPosition;
    private Vector3 _designedPosition;
    private float _movingStep;
	public Texture mTexture; //texture
    bool mIsSpawnFar; //spawn far away the camera?
    bool mIsStartScaled; //item was spawned far away but scaled now

    private Vector3 _designedScale = Vector3.one;
    private float _spawnPoint = 50f;
    [SerializeField]
    private float _scalingSpeed = 1f;

    // Start is called before the first frame update
    void Start()
    {
         
        //check spawn position
        if (transform.position.z > _spawnPoint) { 
            // Items spawned beyond world z 50 wait at local y 0 until they come within z 50, then
            // move to their designed local position over one second.
            mIsSpawnFar = true;

            _designedScale = transform.localScale;
            _designedPosition = transform.localPosition;

            _originalPosition = transform.localPosition;
            _originalPosition.y = 0; 
            transform.localPosition = _originalPosition;
        }
        else { 
            mIsSpawnFar = false;
        }
		
        //update texture
        gameObject.GetComponent<MeshRenderer>().materials[0].mainTexture = mTexture;
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsSpawnFar) { 
            if (transform.position.z > _spawnPoint) return;
            if (!mIsStartScaled) {
                // The flag makes the move start only once while Update keeps running.
                mIsStartScaled = true;
                transform.DOLocalMove(_designedPosition, 1);
            }
        }
    }

    private void OnDestroy() {
        // Stops the move tween so it never touches a destroyed transform.
        transform.DOKill();
    }
}
