/*
 * Holds a sticker's sprite, id and topic id; the empty constructor sets both ids to -1.
 */
using UnityEngine;

public class StickerDef{

	public Sprite mSprite;
	public int mID;	
    public int mTopicID;

	public StickerDef(){
		mSprite = null;
		mID = -1;
        mTopicID = -1;
	}
	public StickerDef(Sprite s, int id, int topicId){
		mSprite = s;
		mID = id;
        mTopicID = topicId;
	}
}
