/*
 * Drives the visuals of a token shown on a cube: it swaps in a token object under an anchor, plays
 * a burst particle system, turns on a collect effect and shrinks the parts to zero. AddEpic
 * replaces whatever token sits under the anchor and applies the new token's own offsets if it has
 * them.
 */
using UnityEngine;
using System.Collections;

public class EpicToken : MonoBehaviour {
	
	[SerializeField]
    private Animator _animatorCube;

	[SerializeField]
    private Animator _animatorToken;
    
	[SerializeField]
    private ParticleSystem _burstEffect;

    [SerializeField]
    private GameObject _collectEffect;
    
	[SerializeField]
    private Transform _tokenAnchor;
	
	[SerializeField]
	private GameObject _cube;
	
    [SerializeField]
    private GameObject _particles;

    [SerializeField]
    private GameObject _token;

    public Transform Token
    {
        get { return _tokenAnchor; }
    }

	public void AddEpic(GameObject token){

        // Only the first child is destroyed, and Destroy takes effect at the end of the frame, so
        // the old child is still under the anchor while the new token is added.
        if(_tokenAnchor.childCount > 0)
        {
            Destroy(_tokenAnchor.GetChild(0).gameObject);
        }

		// Passing false keeps the token's local values, which the next lines then overwrite.
		token.transform.SetParent(_tokenAnchor, false);
        token.transform.localPosition = Vector3.zero;
		token.transform.localRotation = Quaternion.identity;

		UltimateIconOffsets offsets = token.GetComponent<UltimateIconOffsets>();

		// Tokens that carry offsets get their position and scale from them, so the zero position
		// above is only the default.
		if(offsets != null){
			token.transform.localPosition = offsets.PositionOffset;
			token.transform.localScale = offsets.ScaleOffset;
		}
	}

	public void Burst(){
        if(_burstEffect != null)
        {
            _burstEffect.Play();    
        }	
	}
    
    public void Disappear()
    {
        // Each part shrinks from its current scale to zero over 0.35 seconds with a quintic
        // ease-in.
        _particles.AnimateScaleTo(new Vector3(0,0,0), .35f, EaseMode.In, EaseType.Quintic, _particles.transform.localScale);
        _cube.AnimateScaleTo(new Vector3(0,0,0), .35f, EaseMode.In, EaseType.Quintic, _cube.transform.localScale);
        _token.AnimateScaleTo(new Vector3(0,0,0), .35f, EaseMode.In, EaseType.Quintic, _token.transform.localScale);
    }

	public void CollectEffect(){
		_collectEffect.SetActive (true);
	}

	IEnumerator Shrink(float time){
        float startT = Time.realtimeSinceStartup;
        Vector3 tokenScaleStart = _tokenAnchor.transform.localScale;
        Vector3 cubeScaleStart = _animatorCube.transform.localScale;

        float percent = 0;

        while(percent < 1 )
        {
            // Real time is used, so the shrink runs at the same speed when Time.timeScale is
            // changed.
            percent = ((Time.realtimeSinceStartup - startT) / time);
            if(percent > 1)
            {
                percent = 1;
            }

            float easePercent = Ease.QuadEaseIn(percent, 0, 1, 1);

            // start + (-start * e) equals start * (1 - e); for example, an eased value of 0.75
            // leaves a quarter of the starting scale, and 1 leaves zero.
            _tokenAnchor.transform.localScale = tokenScaleStart + (-tokenScaleStart * (easePercent));
            _animatorCube.transform.localScale = cubeScaleStart + (-cubeScaleStart * (easePercent));

            yield return null;
        }
	}
}
