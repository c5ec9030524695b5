/*
 * Names the three Code 128 character sets, A, B and C, for use inside this assembly only.
 */
using System.Drawing.Text;

namespace SyvaVan.Client.Infrastructure.Services
{
    internal enum Barcode128Set
    {
        CodeA,
        CodeB,
        CodeC
    } ;
}
