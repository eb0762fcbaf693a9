// Namespaces the files import, with nothing of theirs in use.
namespace vo { }
namespace ssslot { }
namespace Utils { }
namespace PritaRia2.Sound { }
namespace core.system.xml { }
