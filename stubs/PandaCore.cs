// Stand-in for the PandaCore library, of which the scripts use only the namespace.
namespace PandaCore {
    class Placeholder { }
}
