/*
 * Stand-in for Rebex.Security.XtsSettings: the settings of an XtsStream. KeySize is the size in
 * bits of the whole XTS key, both AES keys together (256 for XTS-AES-128, 512 for XTS-AES-256).
 */
namespace Rebex.Security;

public class XtsSettings
{
    public int KeySize { get; set; } = 256;
}
