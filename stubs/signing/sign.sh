#!/usr/bin/env bash
# Stand-in for the maker's update signing: signs each given file with the stand-in key (the
# counterpart of the MyLocator.cer the programs ship with), writing <file>.sig, an RSA-SHA256
# PKCS#1 signature of the file's bytes.
# Usage: stubs/signing/sign.sh <file>...
set -euo pipefail
key="$(cd "$(dirname "$0")" && pwd)/MyLocatorSigning.key"
for file in "$@"; do
    openssl dgst -sha256 -sign "$key" -out "$file.sig" "$file"
done
