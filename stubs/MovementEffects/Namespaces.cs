// Stand-in for More Effective Coroutines (namespace MovementEffects): src/ imports the namespace but uses
// nothing from it.
namespace MovementEffects
{
}
