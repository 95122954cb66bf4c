/*
 * Performs elliptic-curve Diffie-Hellman key agreement with BouncyCastle in two forms. One uses a
 * long-lived secp256r1 key pair made in the constructor, whose raw 64-byte point is exported and
 * agreed against. The other uses a P-521 pair made on demand for the secure interface.
 * GetPublicKeyBytesForSecureAPI stores that pair and its agreement object in fields, so it must
 * run before GenerateSharedSecretSecureAPI, and calling it again replaces the pair. Both hashing
 * methods reset and reuse one mutable SHA-256 digest field. ComputeSharedSecret is a static
 * finite-field Diffie-Hellman helper that touches no instance state.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.EC;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Utilities;

namespace SytaTra.Helpers
{
    public sealed class ECDiffieHellmanCng
    {
        private const string AlgorithmName = "ECDH";

        private readonly AsymmetricCipherKeyPair keys;
        private readonly ECDomainParameters domainParameters;
        /// <summary>
        /// The secp521r1 domain decodes only the peer's key in GenerateSharedSecretSecureAPI; the
        /// local secure pair is generated on P-521, the NIST name for the same curve.
        /// </summary>
        private readonly ECDomainParameters secureDomainParameters;
        private readonly Sha256Digest sha;

        /// <summary>
        /// Stays null until GetPublicKeyBytesForSecureAPI sets it, so GenerateSharedSecretSecureAPI
        /// fails with a null reference if it is called first.
        /// </summary>
        private AsymmetricCipherKeyPair aKeyPair;
        IBasicAgreement aKeyAgree;

        public ECDiffieHellmanCng()
        {
            var curve = CustomNamedCurves.GetByName("secp256r1");

            domainParameters = new ECDomainParameters(curve.Curve, curve.G, curve.N);

            // The constructor's key pair uses only the secp256r1 domain; the secp521r1 parameters
            // below play no part in generating it.
            var bobKeyGenParams = new ECKeyGenerationParameters(domainParameters, new SecureRandom());

            // Secure
            var bobCurve = CustomNamedCurves.GetByName("secp521r1");

            secureDomainParameters = new ECDomainParameters(bobCurve.Curve, bobCurve.G, bobCurve.N);

            var keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator(AlgorithmName);
            keyPairGenerator.Init(bobKeyGenParams);

            keys = keyPairGenerator.GenerateKeyPair();

            sha = new Sha256Digest();
        }

        public byte[] GetPublicKeyBytesForSecureAPI()
        {
            var bobCurve = NistNamedCurves.GetByName("P-521");

            var bobDomainParameters = new ECDomainParameters(bobCurve.Curve, bobCurve.G, bobCurve.N, bobCurve.H, bobCurve.GetSeed());

            var gen = new ECKeyPairGenerator();
            gen.Init(new ECKeyGenerationParameters(bobDomainParameters, new SecureRandom()));
            aKeyPair = gen.GenerateKeyPair();

            aKeyAgree = AgreementUtilities.GetBasicAgreement(AlgorithmName);

            aKeyAgree.Init(aKeyPair.Private);

            var aPublicKeyParameter = aKeyPair.Public as ECPublicKeyParameters;
            var publicKeyParameter = keys.Public as ECPublicKeyParameters;
            // GetEncoded(false) gives the uncompressed SEC 1 form: a 0x04 prefix followed by X and
            // Y. The copies below drop that prefix.
            byte[] pubKey1 = publicKeyParameter.Q.GetEncoded(false);
            byte[] pubKey2 = aPublicKeyParameter.Q.GetEncoded(false);

            byte[] x = new byte[pubKey1.Length - 1];
            byte[] y = new byte[pubKey2.Length - 1];

            Array.Copy(pubKey1, 1, x, 0, x.Length);
            Array.Copy(pubKey2, 1, y, 0, y.Length);

            var magic = new byte[] { (byte)0x45, (byte)0x43, (byte)0x4b, (byte)0x35 };
            var keyLength = new byte[] { (byte)0x42, (byte)0x00, (byte)0x00, (byte)0x00 };

            // The result is the four fixed bytes, the four length bytes, and then the 132-byte
            // P-521 X and Y without the prefix, 140 bytes in all.
            var finalArray = magic.Concat(keyLength).Concat(y);

            return finalArray.ToArray();
        }

        /// <summary>
        /// Returns the constructor pair's public point as 64 bytes, X then Y, with the 0x04 prefix
        /// removed; GenerateSharedSecret expects the peer's key in this same layout.
        /// </summary>
        public byte[] GetPublicKeyBytes()
        {
            var publicKeyParameter = keys.Public as ECPublicKeyParameters;
            byte[] pubKey = publicKeyParameter.Q.GetEncoded(false);

            byte[] x = new byte[pubKey.Length - 1];

            Array.Copy(pubKey, 1, x, 0, x.Length);

            return x;
        }

        public byte[] GenerateSharedSecret(byte[] otherPartyPublicKey)
        {
            Debug.Assert(otherPartyPublicKey.Length >= 64);

            // Rebuilds the 65-byte uncompressed encoding from a 64-byte X and Y by putting back
            // the 0x04 prefix; only the first 64 input bytes are read.
            byte[] pubKey = new byte[65];

            pubKey[0] = 4;

            Array.Copy(otherPartyPublicKey, 0, pubKey, 1, 64);

            var point = new X9ECPoint(domainParameters.Curve, pubKey);

            var pubKeyParameters = new ECPublicKeyParameters(point.Point, domainParameters);

            var aKeyAgree = new ECDHBasicAgreement();

            aKeyAgree.Init(keys.Private);

            BigInteger aSharedSecret = aKeyAgree.CalculateAgreement(pubKeyParameters);

            // ToByteArrayUnsigned drops leading zero bytes, so this raw secret can be shorter than
            // 32 bytes, unlike the field-size padding in the secure variant.
            var value = aSharedSecret.ToByteArrayUnsigned();

            return value;
        }

        public byte[] GenerateSharedSecretSecureAPI(byte[] otherPartyPublicKey)
        {
            Debug.Assert(otherPartyPublicKey.Length >= 64);

            byte[] pubKey = new byte[133];

            pubKey[0] = 4;

            // Skips the first eight input bytes, the same length as the header this class writes,
            // then reads 132 bytes of X and Y; Array.Copy throws if the input is shorter than 140
            // bytes.
            Array.Copy(otherPartyPublicKey, 8, pubKey, 1, 132);

            var point = new X9ECPoint(secureDomainParameters.Curve, pubKey);

            var pubKeyParameters = new ECPublicKeyParameters(point.Point, secureDomainParameters);

            // Re-initialises the agreement made in GetPublicKeyBytesForSecureAPI with the same
            // private key, so repeated calls with the same peer give the same secret.
            aKeyAgree.Init(aKeyPair.Private);

            var sharedSecretBigInteger = aKeyAgree.CalculateAgreement(pubKeyParameters);

            // Pads the secret to the field size, 66 bytes for a 521-bit field, so leading zero
            // bytes still go into SHA-256 and both sides hash identical input.
            byte[] sz = BigIntegers.AsUnsignedByteArray(aKeyAgree.GetFieldSize(), sharedSecretBigInteger);

            var D = new byte[sha.GetDigestSize()];
            sha.Reset();
            sha.BlockUpdate(sz, 0, sz.Length);
            sha.DoFinal(D, 0);

            return D;
        }

        /// <summary>
        /// A is parsed as a base-10 integer string and taken as the peer's public value within
        /// internalParameters.
        /// </summary>
        public static BigInteger ComputeSharedSecret(string A, AsymmetricKeyParameter bPrivateKey, DHParameters internalParameters)
        {
            var BPublicKeyParameter = new DHPublicKeyParameters(new BigInteger(A), internalParameters);

            var basicAgreement = AgreementUtilities.GetBasicAgreement("DH");

            basicAgreement.Init(bPrivateKey);

            return basicAgreement.CalculateAgreement(BPublicKeyParameter);
        }

        /// <summary>
        /// Hashes the unpadded secret from GenerateSharedSecret into 32 bytes, so a secret with
        /// leading zero bytes feeds SHA-256 a shorter input.
        /// </summary>
        public byte[] GenerateSharedSecretHashed(byte[] otherPartyPublicKey)
        {
            var value = GenerateSharedSecret(otherPartyPublicKey);

            var D = new byte[sha.GetDigestSize()];
            sha.Reset();
            sha.BlockUpdate(value, 0, value.Length);
            sha.DoFinal(D, 0);

            return D;

        }
    }
}
