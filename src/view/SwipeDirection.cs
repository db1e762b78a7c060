/*
 * Two vertical swipe directions, up and down.
 */
namespace view
{
    public enum SwipeDirection
    {
        UP,
        DOWN
    }
}
