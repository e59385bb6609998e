/*
 * Empty view that completes the model and view types EnemyController is declared with.
 */
using Bingo;

public class EnemyView : View
{
}
