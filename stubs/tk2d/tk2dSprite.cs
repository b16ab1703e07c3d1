// Stand-in for 2D Toolkit's tk2dSprite (the sprite component): all it holds is in tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
