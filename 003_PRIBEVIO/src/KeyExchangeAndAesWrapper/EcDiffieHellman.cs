/*
 * Performs elliptic-curve Diffie-Hellman key agreement with BouncyCastle and uses the result to
 * AES-encrypt and decrypt packets. The constructor generates the local key pair, whose public key
 * GetPublicKeyBytes exports as raw coordinates. GenerateSharedSecretHashed combines a peer's raw
 * key with the local private key and hashes the result with SHA-256, and EncryptGCQ and DecryptGCQ
 * turn that hash into an AES-128 key and IV. A separate path keeps a second, freshly generated key
 * pair: Get_Cloud_SDK_ECDH_PublicKey must run first to create it, and
 * GenerateSharedSecretSecureAPI then agrees against a peer key on another curve. One SHA-256
 * digest object is reused by both hashing methods.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PRIBEVIO;
using Localization;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.EC;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using BigInteger = Org.BouncyCastle.Math.BigInteger;

namespace KeyExchangeAndAesWrapper
{
  public sealed class EcDiffieHellman
  {
    private const string Algorithm = "ECDH";

    private AsymmetricCipherKeyPair localKeys;
    private ECDomainParameters NistP521DomainParameters;
    private ECDomainParameters NistP521DomainParameters_Other;

    /// <summary>
    /// Reset before each use, so no input from an earlier hash carries into the next.
    /// </summary>
    private Sha256Digest TheOne;

    /// <summary>
    /// Set only by Get_Cloud_SDK_ECDH_PublicKey and read by GenerateSharedSecretSecureAPI, so both
    /// stay null until the former has run.
    /// </summary>
    private AsymmetricCipherKeyPair cloud_keys;
    private IBasicAgreement cloud_agreement;

    internal static int instanceCounter;
    internal int sequenceNumber;

    /// <summary>This side's public key, as GetPublicKeyBytes gives it.</summary>
    internal byte[] pk => GetPublicKeyBytes();

    /// <summary>Which key pair this is, for the log.</summary>
    internal int pp => sequenceNumber;

    public EcDiffieHellman()
    {

      // Both curves are looked up by names held in the string table. The first sets up the local
      // key pair and GenerateSharedSecret, and the second is used by
      // GenerateSharedSecretSecureAPI.
      X9ECParameters x9 = CustomNamedCurves.GetByName(StringTable.GetString0());

      NistP521DomainParameters = new ECDomainParameters(x9.Curve, x9.G, x9.N);

      ECKeyGenerationParameters secTest = new ECKeyGenerationParameters(this.NistP521DomainParameters, new SecureRandom());

      X9ECParameters secp521r1PubKey = CustomNamedCurves.GetByName(StringTable.GetString1());

      this.NistP521DomainParameters_Other = new ECDomainParameters(secp521r1PubKey.Curve, secp521r1PubKey.G, secp521r1PubKey.N);
      new ECKeyGenerationParameters(this.NistP521DomainParameters_Other, new SecureRandom());

      IAsymmetricCipherKeyPairGenerator generator  = GeneratorUtilities.GetKeyPairGenerator(StringTable.GetString2());
      
      generator.Init(secTest);
      // The local key pair is made once per instance, so every shared secret from this object uses
      // the same private key.
      this.localKeys = generator.GenerateKeyPair();

      this.TheOne = new Sha256Digest();
    }


    /// <summary>
    /// Encrypt data packet with the hashed shared secret of the given public key
    /// </summary>
    public byte[] EncryptGCQ(byte[] publicKey, byte[] rawData, int start = 0, int length = -1)
    {
      byte[] encData = new byte[0];
      // Invalid input and any exception caught here both return an empty array after a log entry.
      try
      {
        // A length of -1 means everything from start to the end of rawData.
        if (length == -1)
          length = rawData.Length - start;
        if (publicKey == null || publicKey.Length < 1)
        {
          DeviceAPI.WriteLog("Null reference exception: empty public key", false, false, false, false, false);
          return encData;
        }
        else
        if (rawData == null || rawData.Length == 0 || rawData.Length < start)
        {
          DeviceAPI.WriteLog("Null reference exception: rawData is null", false, false, false, false, false);
          return encData;
        }
        else
        {
          var theSharedSecret = GenerateSharedSecretHashed(publicKey);
          // The single-array constructor splits the 32-byte hash: bytes 0 to 15 become the AES key
          // and bytes 16 to 31 the IV. Both sides can therefore derive the same key and IV from
          // the shared secret alone.
          var theAes = new Aes128Encryptor(theSharedSecret);
          encData = theAes.Encrypt(rawData, start, length);
        }
      }
      catch (Exception ex)
      {
        DeviceAPI.WriteLog(string.Format("null reference exception on rawData. {0}", ex), false, false, false, false, false);
      }
      return encData;
    }

    /// <summary>
    /// Decrypt data with cloud public key
    /// </summary>
    public byte[] DecryptGCQ(byte[] publicKey, byte[] encData, int start, int length)
    {
      byte[] rawData = new byte[0];
      try
      {
        if (publicKey == null || publicKey.Length == 0)
        {
          DeviceAPI.WriteLog("Null reference exception: empty public key", false, false, false, false, false);
          return rawData;
        }
        else
        if (encData == null || encData.Length == 0)
        {
          DeviceAPI.WriteLog("Null reference exception: encData is null", false, false, false, false, false);
          return rawData;
        }
        else
        {          
          var theSharedSecret = GenerateSharedSecretHashed(publicKey);
          var theAes = new Aes128Decryptor(theSharedSecret);
          // Decrypt throws when length isn't a multiple of 16; the catch below logs it and the
          // empty array is returned.
          rawData = theAes.Decrypt(encData, start, length);
        }
      }
      catch (Exception ex)
      {
        DeviceAPI.WriteLog(string.Format("Exception on Encrypted data {0}", ex), false, false, false, false, false);
      }
      return rawData;
    }


    public byte[] Get_Cloud_SDK_ECDH_PublicKey()
    {
      ////////////////////////////////
      // replicate cloud function here
      // it generate a brand new key pair in NIST format
      ////////////////////////////////    
      
      
      X9ECParameters x9 = NistNamedCurves.GetByName(StringTable.GetString9());

      ECDomainParameters secp521r1_test = new ECDomainParameters(x9.Curve,
          x9.G, x9.N, x9.H,
          x9.GetSeed());

      ECKeyPairGenerator test_generator = new ECKeyPairGenerator();
      test_generator.Init(new ECKeyGenerationParameters(secp521r1_test, new SecureRandom()));

      cloud_keys = test_generator.GenerateKeyPair();

      cloud_agreement = AgreementUtilities.GetBasicAgreement(StringTable.GetString2());
      // cloud_agreement keeps this private key for the later GenerateSharedSecretSecureAPI call.
      cloud_agreement.Init(cloud_keys.Private);

      var theOtherPrivate = ((ECPublicKeyParameters)this.cloud_keys.Public).Q;

      // Uncompressed encoding is a 0x04 prefix followed by X and Y; the prefix is dropped so only
      // the coordinates remain.
      var encoded1 = theOtherPrivate.GetEncoded(false);

      byte[] pk2 = new byte[encoded1.Length - 1];
      Array.Copy(encoded1, 1, pk2, 0, pk2.Length);

      byte[] encode_cloud_key_1 = { (byte)'E', (byte)'C', (byte)'K', (byte)'5' };
      byte[] encode_cloud_key_2 = { (byte)'B', (byte)0x00, (byte)0x00, (byte)0x00 };
      // The result is an 8-byte header followed by the coordinates, matching the 8 bytes
      // GenerateSharedSecretSecureAPI skips when it reads a peer key.
      return encode_cloud_key_1.Concat(encode_cloud_key_2).Concat(pk2).ToArray();
    }

    public byte[] GetPublicKeyBytes([CallerMemberName] string caller = "")
    {
      // Same layout as the cloud key but without the header: raw X then Y, with the 0x04 prefix
      // removed.
      var encoded = ((ECPublicKeyParameters)this.localKeys.Public).Q.GetEncoded(false);
      byte[] pk1 = new byte[encoded.Length - 1];
      Array.Copy(encoded, 1, pk1, 0, pk1.Length);
      return pk1;
    }

    /// <summary>
    /// Generate the shared secret by the given other party public key and our private key.
    /// </summary>
    public byte[] GenerateSharedSecret(byte[] otherPartyPublicKey)
    {
      // Expects the raw X and Y that GetPublicKeyBytes produces. The 0x04 prefix is put back so
      // the curve can decode the point, and only the first 64 bytes of the input are read.
      byte[] validcoordinates = new byte[65]; // 1 + KeyLength

                                              // Has format byte.  Assume it's uncompressed.
      validcoordinates[0] = 0x04;
      Array.Copy(otherPartyPublicKey, 0, validcoordinates, 1, 64);

      X9ECPoint point = new X9ECPoint(NistP521DomainParameters.Curve, validcoordinates);
      ECPublicKeyParameters _otherPublicKey = new ECPublicKeyParameters(point.Point, NistP521DomainParameters);

      ECDHBasicAgreement agreement = new ECDHBasicAgreement();

      agreement.Init(localKeys.Private);

      // ToByteArrayUnsigned drops leading zero bytes, so the secret can be shorter than the
      // coordinate size.
      return agreement.CalculateAgreement(_otherPublicKey).ToByteArrayUnsigned();
    }

    /// <summary>
    /// SecureAPI received public key
    /// </summary>
    public byte[] GenerateSharedSecretSecureAPI(byte[] otherPartyPublicKey)
    {
      byte[] validcoordinates;
      validcoordinates = new byte[133]; /// 1 + KeyLength

        // Has format byte.  Assume it's uncompressed.
        validcoordinates[0] = 0x04;
      // Skips the peer key's 8-byte header and reads 132 bytes of coordinates, so the input must
      // hold at least 140 bytes.
      Array.Copy(otherPartyPublicKey, 8, validcoordinates, 1, 132);

      X9ECPoint x9 = new X9ECPoint(NistP521DomainParameters_Other.Curve, validcoordinates);
      ECPublicKeyParameters _otherPublicKey = new ECPublicKeyParameters(x9.Point, NistP521DomainParameters_Other);

      ECPublicKeyParameters otherPublic = new ECPublicKeyParameters(StringTable.GetString2(), x9.Point, SecObjectIdentifiers.SecP521r1);

      try
      {
        cloud_agreement.CalculateAgreement(otherPublic).ToByteArray();
      }
      catch { }

      cloud_agreement.Init(cloud_keys.Private);

      BigInteger ss = cloud_agreement.CalculateAgreement(_otherPublicKey);
      // Pads the secret to the agreement's field size, so leading zeros are kept, unlike in
      // GenerateSharedSecret.
      byte[] ssBytes = BigIntegers.AsUnsignedByteArray(cloud_agreement.GetFieldSize(), ss);

      // secure API apply a hash function after deriving the shared secret xElement from ECDH.
      // This is to guarantee the shared secret is always has the same length for key derivation function.
      byte[] hashedBytes = new byte[TheOne.GetDigestSize()];
      TheOne.Reset();
      TheOne.BlockUpdate(ssBytes, 0, ssBytes.Length);
      TheOne.DoFinal(hashedBytes, 0);
      return hashedBytes;
    }

    /// <summary>
    ///   Compute the Diffie-Hellman shared secret from the other party's public value
    /// </summary>
    public static BigInteger ComputeSharedSecret(string A, AsymmetricKeyParameter bPrivateKey, DHParameters internalParameters)
    {
      // A is parsed as a base-10 number and used as the peer's public value under the given group.
      DHPublicKeyParameters alice = new DHPublicKeyParameters(new BigInteger(A), internalParameters);

      IBasicAgreement aKeyAgree = AgreementUtilities.GetBasicAgreement(StringTable.GetString10());
      aKeyAgree.Init(bPrivateKey);
      BigInteger ss = aKeyAgree.CalculateAgreement(alice);

      return ss;
    }

    /// <summary>
    /// Generate 256bit shared secret from Sha256 hash
    /// </summary>
    public byte[] GenerateSharedSecretHashed(byte[] otherPartyPublicKey)
    {
      // The unhashed secret may vary in length, but SHA-256 always gives 32 bytes, exactly what
      // EncryptGCQ and DecryptGCQ need for a 16-byte key plus a 16-byte IV.
      byte[] ss = this.GenerateSharedSecret(otherPartyPublicKey);

      byte[] hashedBytes = new byte[TheOne.GetDigestSize()];
      TheOne.Reset();
      TheOne.BlockUpdate(ss, 0, ss.Length);
      TheOne.DoFinal(hashedBytes, 0);

      return hashedBytes;
    }
  }

}
